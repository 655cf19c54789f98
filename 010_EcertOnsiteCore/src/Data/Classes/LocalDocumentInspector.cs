/*
 * Locates a document's local copy on disk and reports its existence, size, last write time and MD5
 * digest, as bytes or Base64, and whether that digest matches a stored one. Each check first turns
 * the folder, name and id into a path through one of the name builders. The builders put the id
 * before the extension and shorten names beyond the limits in
 * LocalDocumentInspectorDocumentLenghtSettings, while preferring an existing full-length file. The
 * path goes to FileInfoFactory, and the hashing readers open the file read-only, most of them
 * after clearing a read-only flag on disk. Failures are swallowed or shown in a message box and
 * end as false, true, null, zero or a default date.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Ecert.Onsite.DocumentBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Holds no state, so every method rebuilds the path from its arguments on each call. Most
    /// members are virtual, so a subclass that overrides a name builder changes the path that all
    /// checks built on it use.
    /// </summary>
    public class LocalDocumentInspector
    {
        #region CheckLocalExists

        /// <summary>
        /// Returns true only when the file exists, opens for reading and its MD5 bytes equal
        /// document.HashCode element by element. A missing file, a mismatch, an I/O error or a null
        /// HashCode (SequenceEqual throws ArgumentNullException, caught below) all give false, with
        /// no message shown. Unlike the Generate methods it leaves the read-only flag alone, which
        /// a read-only open does not need.
        /// </summary>
        public virtual bool CheckLocalExistsAndHash(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {
                    // The using block closes the stream before the method returns, including when
                    // the hash matches and the return happens inside it.
                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        byte[] hashCode;
                        hashCode = ComputeHashByteArray(fs);

                        if (document.HashCode.SequenceEqual(hashCode))
                        {
                            return true;
                        }
                    }

                }
                catch (Exception)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Checks existence only and does not read the content, so a zero-length file still counts
        /// as present.
        /// </summary>
        public virtual bool CheckLocalExists(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if there is another process accessing the document
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public virtual bool TryOpen(Document document)
        {
            // Builds the path the same way as the other checks and asks IFileInfo.TryOpen for
            // ReadWrite access, a stricter request than the Read access the hashing methods use.
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            return fileInfo.TryOpen(FileMode.Open, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Returns false only when the file exists and its Base64 MD5 equals hashCode exactly,
        /// character by character and case-sensitive; otherwise it returns true. A missing file
        /// counts as changed, and so does any error, after a message box shows it. A null hashCode
        /// throws inside the try and ends the same way. The expected input is the Base64 form that
        /// GenerateHashCodeString produces.
        /// </summary>
        public virtual bool CheckLocalHashCodeChanged(Document document, string hashCode)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        // Clearing the flag runs in its own try, so a failure here is ignored and
                        // the read below still runs. The attribute change is written to the file
                        // on disk and remains after the method returns.
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1; 
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        string localdocumentHashcode;
                        localdocumentHashcode = ComputeHashString(fs);

                        // A string is an IEnumerable<char>, so this SequenceEqual compares
                        // characters in order, which here amounts to ordinal equality.
                        if (hashCode.SequenceEqual(localdocumentHashcode))
                        {
                            return false;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // After the message the method falls through to return true, so a read error
                    // is reported as a change.
                    MessageBox.Show("LocalDocumentInspector.CheckLocalHashCodeChanged " + ex.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the file exists and opens with a length above zero. A missing or empty
        /// file gives false, and an open error shows a message box and gives false. Like the
        /// hashing methods, it clears the read-only flag before opening.
        /// </summary>
        public virtual bool CheckLocalFileLenght(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1;
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        if (fs.Length > 0)
                        {
                            return true;
                        }

                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("LocalDocumentInspector.CheckLocalFileLenght " + ex.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Base64 MD5 of the whole file, a 24-character string for the 16-byte digest,
        /// in the form CheckLocalHashCodeChanged compares against. Returns null when the file is
        /// missing or could not be read, and in the latter case only after a message box.
        /// </summary>
        public virtual string GenerateHashCodeString(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1;
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        return ComputeHashString(fs);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("LocalDocumentInspector.GenerateHashCodeString " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Same flow as GenerateHashCodeString, but it returns the raw 16-byte MD5, the form
        /// CheckLocalExistsAndHash compares with document.HashCode. Returns null for a missing file
        /// or after a shown error.
        /// </summary>
        public virtual byte[] GenerateHashCode(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1;
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        return ComputeHash(fs);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("LocalDocumentInspector.GenerateHashCode " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Overload for callers that hold only folder, name and id as strings. The path comes from
        /// ConvertDocumentValuesToFileName, and the rest behaves like the document overloads.
        /// </summary>
        public virtual byte[] GenerateHashCode(String localpath, String name, String id)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentValuesToFileName(localpath, name, id));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1;
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        return ComputeHash(fs);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("LocalDocumentInspector.GenerateHashCode " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Overload for Ecert.Onsite.DocumentBase.Document, whose path comes from the
        /// ConvertDocumentToFileName overload that reads Id instead of ID.
        /// </summary>
        public virtual byte[] GenerateHashCode(Ecert.Onsite.DocumentBase.Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
                try
                {

                    try
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            //Read_Only_Bit = 1
                            //archive = 32
                            FileAttributes attr = fileInfo.GetAttributes() - 1;
                            fileInfo.SetAttributes(attr);
                        }
                    }
                    catch
                    {

                    }

                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        return ComputeHash(fs);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("LocalDocumentInspector.GenerateHashCode " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Each call creates a new MD5 provider and digests the stream from its current position to
        /// the end. Callers pass freshly opened streams, so the whole file is covered. The 16
        /// digest bytes become 24 Base64 characters.
        /// </summary>
        protected string ComputeHashString(FileStream fileStream)
        {
            var md5 = new MD5CryptoServiceProvider();
            return Convert.ToBase64String(md5.ComputeHash(fileStream));
        }

        /// <summary>
        /// Returns the raw 16 bytes, identical to ComputeHashByteArray. Because it is public, it
        /// can also be used with a stream opened elsewhere.
        /// </summary>
        public byte[] ComputeHash(FileStream fileStream)
        {
            var md5 = new MD5CryptoServiceProvider();
            return md5.ComputeHash(fileStream);
        }

        /// <summary>
        /// Used by CheckLocalExistsAndHash and gives the same bytes as ComputeHash.
        /// </summary>
        protected byte[] ComputeHashByteArray(FileStream fileStream)
        {
            var md5 = new MD5CryptoServiceProvider();
            return md5.ComputeHash(fileStream);
        }

        /// <summary>
        /// Builds folder\stem_id.extension from loose values. The stem is the name before its last
        /// dot, and the extension is what follows. A name with no dot, or with only a leading one,
        /// keeps its whole text and gets an empty extension, so "report" with id 7 becomes
        /// "report_7." with a trailing dot. "plan.pdf" with id 42 in C:\docs gives
        /// C:\docs\plan_42.pdf. A null name throws NullReferenceException at the first LastIndexOf.
        /// </summary>
        public virtual string ConvertDocumentValuesToFileName(string localPath, string name, string id)
        {
            string path = localPath;
            string filename = string.Empty;

            string tempname = name;
            string filenameWithoutPath = null; 

            if (name.LastIndexOf(".") > 0)
            {
                filenameWithoutPath = name.Substring(0, name.LastIndexOf("."));
            }

            if (name.LastIndexOf(".") > 0)
            { 
                name.Substring(0, name.LastIndexOf("."));
            }

            string fileExtension = "";

            if (name.LastIndexOf(".") > 0)
            {
                fileExtension = name.Substring(name.LastIndexOf(".") + 1);
            }

            if (filenameWithoutPath != null)
            {
                filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
            }
            else
            {
                filename = string.Format("{0}_{1}.{2}", tempname, id, fileExtension);
            }
            

            // completeFileName keeps the unshortened name, so an existing file stored under it can
            // still be returned after shortening.
            string completeFileName = filename;

            // Above the general limit of 260, the stem is cut. Excel extensions are cut to the
            // tighter Excel limit of 200, and other extensions and dotless names to the general
            // one. Between 201 and 260 characters, only Excel files are cut, in the else-if below;
            // everything else is returned at full length.
            if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH)
            {

                if (filenameWithoutPath != null)
                {

                    // Extension matching is exact and case-sensitive, so "XLSX" takes the general
                    // branch.
                    if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                    {
                        // indexCut = limit - path - id - ext - 4. The stem keeps indexCut - 1
                        // characters plus "~", so exactly indexCut characters. For example, with
                        // limit 200, path 120, id 2 and ext xlsx (4), indexCut is 70 and the total
                        // is 120+1+70+1+2+1+4 = 199. If the path alone pushes indexCut below 1,
                        // the stem is cut to "~" alone.
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                        // The shortened path is used unless it does not exist while the
                        // full-length path does; in that case the full-length file found on disk
                        // wins. If neither exists, the shortened path is returned. Only the second
                        // FileInfo sits inside the try.
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        // Same formula with the general limit. Path 200, id 42 and pdf give
                        // indexCut 260-200-2-2-3-2 = 51, so the stem keeps 50 characters plus "~",
                        // and the total is 200+1+51+1+2+1+3 = 259 characters.
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                }
                else
                {
                    // With no stem, the whole name is cut. fileExtension is empty here, so with
                    // path 200 and id 42, indexCut is 260-200-2-2-0-2 = 54. The name keeps 53
                    // characters plus "~" and is followed by "_42.", for 200+1+54+4 = 259
                    // characters.
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                    name = name.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                    filename = string.Format("{0}_{1}.{2}", name, id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }

            }
            else if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH)
            {
                // Reached only when the full path is 201 to 260 characters long. Excel files are
                // cut to the Excel limit as above, and any other file keeps its full name.
                if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                    filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                    filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch 
                        {

                        }
                    }
                }
            }

            // Returns the shortened name when a cut happened and the full-length file did not take
            // over; otherwise it returns the untouched folder\stem_id.extension.
            return path + "\\" + filename;
        }

        /// <summary>
        /// Same naming and shortening as ConvertDocumentValuesToFileName, with folder, name and id
        /// read from the document. The text form of ID sets the length, through string.Format for
        /// the name and Convert.ToString for the cut. Every check taking this Document type depends
        /// on this result, so changing it moves where all of them look.
        /// </summary>
        public virtual string ConvertDocumentToFileName(Document document)
        {
            string path = document.LocalPath;
            string filename = string.Empty;

            string tempname = document.Name;
            string filenameWithoutPath = null;

            if (document.Name.LastIndexOf(".") > 0)
            {
                filenameWithoutPath = document.Name.Substring(0, document.Name.LastIndexOf("."));
            }

            if (document.Name.LastIndexOf(".") > 0)
            {
                document.Name.Substring(0, document.Name.LastIndexOf("."));
            }

            string fileExtension = "";

            if (document.Name.LastIndexOf(".") > 0)
            {
                fileExtension = document.Name.Substring(document.Name.LastIndexOf(".") + 1);
            }

            if (filenameWithoutPath != null)
            {
                filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.ID, fileExtension);
            }
            else
            {
                filename = string.Format("{0}_{1}.{2}", tempname, document.ID, fileExtension);
            }


            string completeFileName = filename;

            if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH)
            {

                if (filenameWithoutPath != null)
                {

                    if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.ID).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.ID, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.ID).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.ID, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                }
                else
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.ID).Length - 2 - fileExtension.Length - 2;
                    // This branch cuts tempname, which still holds the whole document name.
                    tempname = tempname.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                    filename = string.Format("{0}_{1}.{2}", tempname, document.ID, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }

            }
            else if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH)
            {
                if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.ID).Length - 2 - fileExtension.Length - 2;
                    filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                    filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.ID, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }
            }

            return path + "\\" + filename;
        }

        /// <summary>
        /// Convert Document to Filename
        /// </summary>
        /// <param name="document">document object containing filepath and filename</param>
        /// <returns></returns>
        public virtual string ConvertDocumentToFileName(Ecert.Onsite.DocumentBase.Document document)
        {
            // Identical to the overload above, except that the id comes from the Id property of
            // Ecert.Onsite.DocumentBase.Document. The hashing overload for that type uses this
            // path.
            string path = document.LocalPath;
            string filename = string.Empty;

            string tempname = document.Name;
            string filenameWithoutPath = null;

            if (document.Name.LastIndexOf(".") > 0)
            {
                filenameWithoutPath = document.Name.Substring(0, document.Name.LastIndexOf("."));
            }

            if (document.Name.LastIndexOf(".") > 0)
            {
                document.Name.Substring(0, document.Name.LastIndexOf("."));
            }

            string fileExtension = "";

            if (document.Name.LastIndexOf(".") > 0)
            {
                fileExtension = document.Name.Substring(document.Name.LastIndexOf(".") + 1);
            }

            if (filenameWithoutPath != null)
            {
                filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.Id, fileExtension);
            }
            else
            {
                filename = string.Format("{0}_{1}.{2}", tempname, document.Id, fileExtension);
            }


            string completeFileName = filename;

            if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH)
            {

                if (filenameWithoutPath != null)
                {

                    if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.Id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.Id, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.Id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.Id, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                }
                else
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.Id).Length - 2 - fileExtension.Length - 2;
                    tempname = tempname.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                    filename = string.Format("{0}_{1}.{2}", tempname, document.Id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }

            }
            else if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH)
            {
                if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(document.Id).Length - 2 - fileExtension.Length - 2;
                    filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                    filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, document.Id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }
            }

            return path + "\\" + filename;
        }

        /// <summary>
        /// Builds the same folder\stem_id.extension shape for a Guid id, and CopyDocument uses it
        /// for the copy's target name. The Guid appears in its 36-character hyphenated form. So for
        /// path 150 and docx, indexCut is 260-150-36-2-4-2 = 66, the stem keeps 65 characters plus
        /// "~", and the total is 259 characters. Unlike the other builders, it is not virtual.
        /// </summary>
        public string BuildFilename(string localPath, string name, Guid id)
        {
            string path = localPath;
            string filename = string.Empty;

            string filenameWithoutPath = null;

            if (name.LastIndexOf(".") > 0)
            {
                filenameWithoutPath = name.Substring(0, name.LastIndexOf("."));
            }

            if (name.LastIndexOf(".") > 0)
            {
                name.Substring(0, name.LastIndexOf("."));
            }

            string fileExtension = "";

            if (name.LastIndexOf(".") > 0)
            {
                fileExtension = name.Substring(name.LastIndexOf(".") + 1);
            }

            if (filenameWithoutPath != null)
            {
                filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
            }
            else
            {
                filename = string.Format("{0}_{1}.{2}", name, id, fileExtension);
            }


            string completeFileName = filename;

            if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH)
            {


                if (filenameWithoutPath != null)
                {

                    if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                        filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                        filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                        FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                        if (!fileInfoOfFileNameOrg.Exists)
                        {
                            try
                            {
                                FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                                if (fileInfoOfCompleteFileName.Exists)
                                {
                                    return path + "\\" + completeFileName;
                                }

                            }
                            catch
                            {

                            }
                        }
                    }
                }
                else
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                    name = name.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                    filename = string.Format("{0}_{1}.{2}", name, id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }

            }
            else if ((path + "\\" + filename).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH)
            {
                if ((fileExtension == "xlsx" || fileExtension == "xls" || fileExtension == "xlsm"))
                {
                    int indexCut = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH - path.Length - System.Convert.ToString(id).Length - 2 - fileExtension.Length - 2;
                    filenameWithoutPath = filenameWithoutPath.Substring(0, Math.Max(indexCut - 1, 0)) + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                    filename = string.Format("{0}_{1}.{2}", filenameWithoutPath, id, fileExtension);
                    FileInfo fileInfoOfFileNameOrg = new FileInfo(path + "\\" + filename);
                    if (!fileInfoOfFileNameOrg.Exists)
                    {
                        try
                        {
                            FileInfo fileInfoOfCompleteFileName = new FileInfo(path + "\\" + completeFileName);
                            if (fileInfoOfCompleteFileName.Exists)
                            {
                                return path + "\\" + completeFileName;
                            }

                        }
                        catch
                        {

                        }
                    }
                }
            }

            return path + "\\" + filename;
        }

        /// <summary>
        /// Copies the file found for the string id to the name that BuildFilename gives newId, in
        /// the same folder and under the same document name. Returns true once CopyTo returns.
        /// Returns false, with no message, when the source is missing or anything throws, including
        /// a failed copy.
        /// </summary>
        public virtual bool CopyDocument(String localpath, String name, String id, Guid newId)
        {
            try
            {
                IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentValuesToFileName(localpath, name, id));
                if (fileInfo.Exists())
                {
                    string newFilename = BuildFilename(localpath, name, newId);
                    fileInfo.CopyTo(newFilename);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the size in bytes of the local file, or 0 when it is missing or the lookup
        /// throws. Callers cannot tell that 0 apart from an empty file.
        /// </summary>
        public long GetDocumentLength(Document document)
        {
            long result = 0;
            try
            {
                IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
                if (fileInfo.Exists())
                {
                    result = fileInfo.Length;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Loose-value twin of the overload above, using ConvertDocumentValuesToFileName for the
        /// path.
        /// </summary>
        public long GetDocumentLength(String localpath, String name, String id)
        {
            long result = 0;
            try
            {
                IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentValuesToFileName(localpath, name, id));
                if (fileInfo.Exists())
                {
                    result = fileInfo.Length;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns the last write time of the local file, or default(DateTime), which is
        /// DateTime.MinValue, when the file is missing or an error occurs. Comparing against that
        /// value detects absence.
        /// </summary>
        public DateTime GetDocumentChangeDate(Document document)
        {
            DateTime result = new DateTime();
            try
            {
                IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
                if (fileInfo.Exists())
                {
                    result = fileInfo.LastWriteTime;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Loose-value twin of the overload above, with the same default on a missing file or an
        /// error.
        /// </summary>
        public DateTime GetDocumentChangeDate(String localPath, String name, String id)
        {
            DateTime result = new DateTime();
            try
            {
                IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentValuesToFileName(localPath, name, id));
                if (fileInfo.Exists())
                {
                    result = fileInfo.LastWriteTime;
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Limits and marker shared by all four name builders. As static readonly fields, they are read
    /// when each path is computed.
    /// </summary>
    public static class LocalDocumentInspectorDocumentLenghtSettings
    {
        public static readonly int MAXDOCUMENTLENGTH = 260; // Maximal path + filesize
        public static readonly int MAXEXCELDOCUMENTLENGTH = 200; // Maximal path (Excel restriction)
        /// <summary>
        /// Appended to a shortened stem and takes one of the indexCut characters, which is why the
        /// stem keeps indexCut - 1.
        /// </summary>
        public static readonly string REPLACECHAR = "~";
    }
}
