/*
 * Answers questions about the local copy of a document, all keyed by the path from
 * ConvertDocumentToFileName. That path is built from the document's LocalPath, Name and Id, and
 * shortened when it passes a length limit. Existence and open checks go straight to the IFileInfo
 * from FileInfoFactory. The hash methods open the file for reading and compare or return the
 * Base64 MD5 from ComputeHash, and two of them clear a read-only flag first. Each hash method
 * turns a failure into a plain result, false, true or null, two of them after showing a message
 * box.
 */
using System;
using Ecert.Onsite.DocumentBase;
using System.IO;
using System.Security.Cryptography;
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Document
{
    /// <summary>
    /// Checks local copies of documents: whether they exist, whether they can be opened, their MD5
    /// hash and the local file path.
    /// </summary>
    public class LocalDocumentInspector
    {
        /// <summary>
        /// Returns true only if the file exists and its Base64 MD5 equals hashCode. Any error while
        /// reading counts as not matching.
        /// </summary>
        public virtual bool CheckLocalExists(DocumentBase.Document document, string hashCode)
        {
            // The path comes from ConvertDocumentToFileName, so a shortened name, or a full-length
            // name that already exists, is checked the same way as in every other method here.
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
    
                try
                {
                    using (var fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        // A null hashCode throws here, is caught below and gives false. A
                        // different hash also gives false, and the using block closes the stream
                        // either way.
                        if (hashCode.Equals(ComputeHash(fileStream)))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                  String mess=      ex.Message;
                }
            }
            return false;
        }

        public virtual bool CheckLocalExists(DocumentBase.Document document)
        {
            // Only existence is checked, with no hash or open test.
            // DocumentTask.CheckDocumentLocal calls TryOpen only after this returns true.
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {
               return true;
            } return false;
        }
        public virtual bool TryOpen(DocumentBase.Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            // Asks for read and write access. DocumentTask uses this result to decide whether an
            // existing local file is usable.
            return fileInfo.TryOpen(FileMode.Open, FileAccess.ReadWrite);
        }
        /// <summary>
        /// Returns false only when the local hash equals hashCode. A missing or unreadable file
        /// counts as changed.
        /// </summary>
        public virtual bool CheckLocalHashCodeChanged(DocumentBase.Document document, string hashCode)
        {

            IFileInfo fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            if (fileInfo.Exists())
            {

                try
                {
                    #region New Solution(currentHash null)
                    try
                    {
                        // The read-only flag is cleared before hashing and is not set back, so the
                        // file stays writable after this call. This undoes what
                        // NoCheckOutActivator.CheckOutReadOnly sets. Any error here is swallowed
                        // and hashing still goes ahead.
                        if (fileInfo.IsReadOnly)
                        {
                            var oldFileattribute = fileInfo.GetAttributes();
                            // Subtracting 1 removes the ReadOnly flag (value 1) only because
                            // IsReadOnly was just found to be true.
                            var newFileAttribute = oldFileattribute - 1;
                            fileInfo.SetAttributes(newFileAttribute);
                        }
                    }
                    catch { }
                    #endregion 



                    using (var fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        // Equal hashes are the only way to get false. A null hashCode throws,
                        // lands in the catch below and ends as true.
                        if (hashCode.Equals(ComputeHash(fileStream)))
                        {
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // MessageBox.Show blocks until the box is closed. Then the method falls
                    // through and reports the file as changed.
                    System.Windows.Forms.MessageBox.Show("LocalDocumentInspector.CheckLocalHashCodeChanged " + ex.Message);
                }

            }
            return true;
        }

        /// <summary>
        /// Returns null if the file is missing or cannot be read. A read error is also shown in a
        /// message box.
        /// </summary>
        public virtual string GenerateHashCode(DocumentBase.Document document)
        {
            var fileInfo = FileInfoFactory.Create(ConvertDocumentToFileName(document));
            
            if (fileInfo.Exists())
            {

                try
                {
                    #region New Solution(currentHash null)
                    try
                    {
                        // Same clearing as in CheckLocalHashCodeChanged, and the flag again stays
                        // cleared after the hash is taken.
                        if (fileInfo.IsReadOnly)
                        {
                            var oldFileattribute = fileInfo.GetAttributes();
                            var newFileAttribute = oldFileattribute - 1;
                            fileInfo.SetAttributes(newFileAttribute);
                        }
                    }
                    catch { }
                    #endregion 



                    using (var fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        // The hash is returned from inside the using block, so the stream is
                        // closed before the caller gets the string.
                        return ComputeHash(fileStream);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("LocalDocumentInspector.GenerateHashCode " + ex.Message);
                }

            }
            return null;
        }
        protected string ComputeHash(FileStream fileStream)
        {
            // ComputeHash reads from the stream's current position to its end. Both callers pass a
            // freshly opened stream, so the whole file is hashed.
            var md5 = new MD5CryptoServiceProvider();
            var computedValue = md5.ComputeHash(fileStream);
            // The MD5 digest is Base64 encoded so it can be compared with the hash strings passed
            // in.
            return Convert.ToBase64String(computedValue);
        }
        /// <summary>
        /// The local file name is "name_Id.ext". For example, "Plan.pdf" with Id 7 becomes
        /// "Plan_7.pdf". A name without a dot still gets the "_Id." part with an empty extension.
        /// </summary>
        public virtual string ConvertDocumentToFileName(DocumentBase.Document document)
        {

            // LocalPath is joined to the file name with a literal backslash at every return below,
            // not with Path.Combine.
            var directoryName = document.LocalPath;
            string targetFileName = string.Empty;

            string fileExtender = "";
            string fileName = document.Name;
            string documentNameWithoutExtendor = null;
            // Only a dot after the first character counts as a separator. "Plan.v2.pdf" splits at
            // its last dot into "Plan.v2" and "pdf", giving "Plan.v2_7.pdf" for Id 7. ".pdf" has
            // its dot at index 0, so the name stays whole and becomes ".pdf_7.".
            if (document.Name.LastIndexOf(".") > 0)
            {
                documentNameWithoutExtendor = document.Name.Substring(0, document.Name.LastIndexOf("."));
            }
            if(document.Name.LastIndexOf(".")>0)
                document.Name.Substring(0, document.Name.LastIndexOf("."));

            if (document.Name.LastIndexOf(".") > 0)
            {
                // The extension keeps its case, so "Plan.XLSX" yields "XLSX", which the lowercase
                // Excel tests below do not match.
                fileExtender = document.Name.Substring(document.Name.LastIndexOf(".") + 1);
            } 

            // This is non-null exactly when the name has a dot past index 0. "Plan." gives "Plan"
            // with an empty extension, so it also ends in "_7.".
            if (documentNameWithoutExtendor != null)
            {
                targetFileName = string.Format("{0}_{1}.{2}", documentNameWithoutExtendor, document.Id, fileExtender);
            }
            else
            {                
                 targetFileName = string.Format("{0}_{1}.{2}", fileName, document.Id, fileExtender);
            }


            // Keeps the unshortened name so an existing file under the long path can still be
            // found.
            var CalCulateTargetLength = targetFileName;
            // Only change, if the path is too long
            if ((directoryName + "\\" + targetFileName).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH)
            {
                if (documentNameWithoutExtendor != null)
                {
                    // Excel extensions are cut to the Excel limit even here, though this branch
                    // was entered by passing the general limit.
                    if (fileExtender == "xlsx" || fileExtender == "xls" || fileExtender == "xlsm")
                    {
                        // The space left for the name is the limit minus the directory, the Id and
                        // four characters for the separators. Substring(lenght - 1) keeps room for
                        // REPLACECHAR.
                        var lenght = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH
                                           - directoryName.Length
                                           - System.Convert.ToString(document.Id).Length
                                           - 2
                                           - fileExtender.Length
                                           - 2;


                        // Math.Max keeps Substring from getting a negative length. When the
                        // directory alone uses up the limit, the name shrinks to REPLACECHAR
                        // alone. With a 40-character directory, Id 7 and "xlsx", lenght is the
                        // Excel limit minus 49, and the name keeps 48 fewer characters than that
                        // limit.
                        documentNameWithoutExtendor = documentNameWithoutExtendor.Substring(0, Math.Max(lenght - 1, 0))
                                                    + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                        targetFileName = string.Format("{0}_{1}.{2}", documentNameWithoutExtendor, document.Id, fileExtender);

                        // If the shortened name does not exist yet but the full-length file does,
                        // the full-length path is returned so existing files are still found.
                        if (new FileInfo(directoryName + "\\" + targetFileName).Exists == false)
                        {
                            // Any exception while building or checking the long path is swallowed,
                            // and the shortened path is used.
                            try
                            {
                                var origialPath = new FileInfo(directoryName + "\\" + CalCulateTargetLength);
                                // The long path wins only if that file already exists. Otherwise
                                // control reaches the final return with the shortened path,
                                // whether or not that file exists.
                                if (origialPath.Exists)
                                {
                                    return directoryName + "\\" + CalCulateTargetLength;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        var lenght = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH
                                          - directoryName.Length
                                          - System.Convert.ToString(document.Id).Length
                                          - 2
                                          - fileExtender.Length
                                          - 2;


                        // Here the limit tested above and the one used in lenght are the same, so
                        // lenght - 1 is below the name's length and Substring cannot run past its
                        // end. For a 40-character directory, Id 7 and "pdf", lenght is the limit
                        // minus 48.
                        documentNameWithoutExtendor = documentNameWithoutExtendor.Substring(0, Math.Max(lenght - 1, 0))
                                                    + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                        targetFileName = string.Format("{0}_{1}.{2}", documentNameWithoutExtendor, document.Id, fileExtender);
                        if (new FileInfo(directoryName + "\\" + targetFileName).Exists == false)
                        {
                            try
                            {
                                var origialPath = new FileInfo(directoryName + "\\" + CalCulateTargetLength);
                                if (origialPath.Exists)
                                {
                                    return directoryName + "\\" + CalCulateTargetLength;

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
                    var lenght = LocalDocumentInspectorDocumentLenghtSettings.MAXDOCUMENTLENGTH
                                          - directoryName.Length
                                          - System.Convert.ToString(document.Id).Length
                                          - 2
                                          - fileExtender.Length
                                          - 2;


                    // Only names with no dot past index 0 get here. The whole name is cut, and
                    // fileExtender is empty, so the result ends in "_Id.".
                    fileName = fileName.Substring(0, Math.Max(lenght - 1, 0))
                                                + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;
                    targetFileName = string.Format("{0}_{1}.{2}", fileName, document.Id, fileExtender);

                    if (new FileInfo(directoryName + "\\" + targetFileName).Exists == false)
                    {
                        try
                        {
                            var origialPath = new FileInfo(directoryName + "\\" + CalCulateTargetLength);
                            if (origialPath.Exists)
                            {
                                return directoryName + "\\" + CalCulateTargetLength;

                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            else if ((directoryName + "\\" + targetFileName).Length > LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH)
            {
                // Reached when the path fits the general limit but not the Excel one, so only
                // Excel files are cut here and every other extension keeps its full name. An Excel
                // extension implies a dot past index 0, so documentNameWithoutExtendor is not null
                // below.
                if (fileExtender == "xlsx" || fileExtender == "xls" || fileExtender == "xlsm")
                {
                    var lenght = LocalDocumentInspectorDocumentLenghtSettings.MAXEXCELDOCUMENTLENGTH
                                       - directoryName.Length
                                       - System.Convert.ToString(document.Id).Length
                                       - 2
                                       - fileExtender.Length
                                       - 2;


                    documentNameWithoutExtendor = documentNameWithoutExtendor.Substring(0, Math.Max(lenght - 1, 0))
                                                + LocalDocumentInspectorDocumentLenghtSettings.REPLACECHAR;

                    targetFileName = string.Format("{0}_{1}.{2}", documentNameWithoutExtendor, document.Id, fileExtender);

                    if (new FileInfo(directoryName + "\\" + targetFileName).Exists == false)
                    {
                        try
                        {
                            var origialPath = new FileInfo(directoryName + "\\" + CalCulateTargetLength);
                            if (origialPath.Exists)
                            {
                                return directoryName + "\\" + CalCulateTargetLength;
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }

            // Reached when no shortening was needed or the shortened file exists. It is also
            // reached when neither file exists or the long-path check threw, and in both of those
            // cases the caller gets the shortened path.
            return directoryName + "\\" + targetFileName;
        }

    }
}
