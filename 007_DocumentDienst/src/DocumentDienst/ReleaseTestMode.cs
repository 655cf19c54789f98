/*
 * Resolves each lookup against two roots: the preferred path given first, then the productive path
 * as fallback. Existence checks, whole, chunked and compressed reads, streams and hashes all
 * follow that order, so a file present in both roots is always served from the preferred one. The
 * byte-array reads catch their own exceptions, print them to the console and return null.
 * ReadFileStream and Hashcode let exceptions reach their caller.
 */
using System;
using System.IO;

namespace DocumentDienst
{
    class ReleaseTestMode : Mode
    {
        /// <summary>
        /// Preferred root, declared in this class and used by every lookup here.
        /// </summary>
        private string path;
        private string produktivPath;

        /// <summary>
        /// The base class receives only the productive path.
        /// </summary>
        public ReleaseTestMode(string path, string produktivPath)
            : base(produktivPath)
        {
            this.path = path;
            this.produktivPath = produktivPath;
        }

        /// <summary>
        /// Prüft, ob die abgefragte Datei vorhanden ist.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public override bool CheckFile(string filename)
        {
            // Returns true as soon as the preferred root has the file, and only otherwise checks
            // the productive root.
            if (new FileInfo(path + filename).Exists)
                return true;
            else
                return (new FileInfo(produktivPath + filename).Exists);
        }

        /// <summary>
        /// Gives the same result as CheckFile, written as explicit branches.
        /// </summary>
        public override bool FileExistsOnServer(string filename)
        {
            if (new FileInfo(path + filename).Exists)
            {
                return true;
            }
            else if (new FileInfo(produktivPath + filename).Exists)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public override byte[] ReadFile(string filename)
        {
            byte[] file = null; ;

            try
            {
                // When neither root has the file, file stays null and null is returned without any
                // console message.
                if (new FileInfo(path + filename).Exists)
                {
                    // Calls the inherited two-argument ReadFile with the chosen root.
                    file = ReadFile(this.path, filename);
                }
                else if (new FileInfo(produktivPath + filename).Exists)
                {
                    file = ReadFile(this.produktivPath, filename);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return file;
        }

        /// <summary>
        /// Same root order as ReadFile, using the inherited package reader.
        /// </summary>
        public override byte[] ReadFilePackage(string filename)
        {
            byte[] file = null; ;

            try
            {
                if (new FileInfo(path + filename).Exists)
                {
                    file = ReadFilePackage(this.path, filename);
                }
                else if (new FileInfo(produktivPath + filename).Exists)
                {
                    file = ReadFilePackage(this.produktivPath, filename);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return file;
        }

        public override byte[] ReadFile(string filename, int position)
        {
            byte[] file = null;

            try
            {
                if (new FileInfo(path + filename).Exists)
                {
                    file = ReadFile(this.path, filename, position);
                }
                else if (new FileInfo(produktivPath + filename).Exists)
                {
                    file = ReadFile(this.produktivPath, filename, position);
                }

                // A file found in neither root, or a null part, becomes an exception that the
                // catch below prints. The method still returns null.
                if (file == null)
                {
                    throw new Exception("Data is null");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return file;
        }

        public override byte[] ReadCompressedFile(string filename)
        {
            byte[] file = null;

            try
            {
                if (new FileInfo(path + filename).Exists)
                {
                    file = ReadCompressedFile(this.path, filename);
                }
                else if (new FileInfo(produktivPath + filename).Exists)
                {
                    file = ReadCompressedFile(this.produktivPath, filename);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return file;
        }

        public override byte[] ReadCompressedFile(string filename, int position)
        {
            byte[] file = null;

            try
            {
                if (new FileInfo(path + filename).Exists)
                {
                    file = ReadCompressedFile(this.path, filename, position);
                }
                else if (new FileInfo(produktivPath + filename).Exists)
                {
                    file = ReadCompressedFile(this.produktivPath, filename, position);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return file;
        }

        /// <summary>
        /// The fallback is not checked for existence. If neither root has the file, File.Open
        /// throws FileNotFoundException to the caller. The returned stream is open for reading
        /// only.
        /// </summary>
        public override Stream ReadFileStream(string filename)
        {
            if (new FileInfo(path + filename).Exists)
            {
                return File.Open(path + filename, FileMode.Open, FileAccess.Read);
            }
            else
            {
                return File.Open(produktivPath + filename, FileMode.Open, FileAccess.Read);
            }
        }

        public override string Hashcode(string filename)
        {
            // If neither root has the file, the productive path is still passed to
            // HashingComputer.Compute.
            if (new FileInfo(path + filename).Exists)
            {
                return HashingComputer.Compute(path + filename);
            }
            else
            {
                return HashingComputer.Compute(this.produktivPath + filename);
            }
        }
    }
}
