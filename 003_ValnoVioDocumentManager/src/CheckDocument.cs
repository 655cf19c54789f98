/*
 * Fills in a Document's missing metadata from the database row found by its primary key, and adds
 * any group object keys linked to it. Most fields are copied only while they are still null or at
 * their default value, so values set by the caller win. Status and the IsLink flag are always
 * overwritten from the row. Check returns true on every path, including when PK is null and no
 * lookup happens. CheckDocumentContenttype also always returns true and changes nothing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ValnoVio.DocumentManagerBase;
using System.Data;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    public class CheckDocument : ICheckDocument
    {
        public bool Check(Document document)
        {
            DataLib.CheckDocument select = new DataLib.CheckDocument();

            // With no primary key there is nothing to look up, so the document is returned
            // unchanged.
            if (document.PK != null)
            {
                select.GetDaten(new string[] { document.PK.ToString() });

                DataTable myTable = select.DsDaten.Tables["CheckDocument"];

                // Fields are copied only when exactly one row matches. When there are zero or
                // several matches, the scalar fields stay as they were.
                if (myTable.Rows.Count == 1)
                {

                    // DBNull in a foreign-key column becomes a null Guid?, so a missing relation
                    // stays null rather than failing the cast.
                    if (document.FK_Object == null)
                    {
                        document.FK_Object = myTable.Rows[0]["FK_Objekt"] != DBNull.Value ? (Guid?)myTable.Rows[0]["FK_Objekt"] : null;
                    }

                    if (document.FK_Person == null)
                    {
                        document.FK_Person = myTable.Rows[0]["FK_Person"] != DBNull.Value ? (Guid?)myTable.Rows[0]["FK_Person"] : null;
                    }

                    if (document.FK_Person2 == null)
                    {
                        document.FK_Person2 = myTable.Rows[0]["FK_Person2"] != DBNull.Value ? (Guid?)myTable.Rows[0]["FK_Person2"] : null;
                    }
                                       

                    if (document.Filename == null)
                    {
                        if (myTable.Rows[0]["Filename"] is string)
                        {
                            document.Filename = myTable.Rows[0]["Filename"] as string;
                            // When the filename comes from the database, the client and server
                            // filenames are also derived from PK plus that name, so all three stay
                            // consistent.
                            document.Clientfilename = FilenameGenerator.GenerateClientFilename(document.PK, document.Filename);
                            document.Serverfilename = FilenameGenerator.GenerateServerFilename(document.PK, document.Filename);
                        }
                    }

                    if (document.ContentType == null)
                    {
                        if (myTable.Rows[0]["ContentType"] is string)
                        {
                            document.ContentType = myTable.Rows[0]["ContentType"] as string;
                        }
                    }

                    // A file size of 0 counts as unset and is replaced from the FileSize column.
                    if (document.Filesize == default(Int64))
                    {
                        document.Filesize = Convert.ToInt32(myTable.Rows[0]["FileSize"]);
                    }

                    // The stored hash code is taken only when the file exists locally, so a
                    // document with no local copy keeps a null HashCode.
                    if (document.LocalFileExists)
                    {
                        if (document.HashCode == null)
                        {
                            if (myTable.Rows[0]["HashCode"] is string)
                            {
                                document.HashCode = myTable.Rows[0]["HashCode"] as string;
                            }
                        }
                    }

                    // A file kind of 0 counts as unset. It is replaced only when the column is not
                    // DBNull.
                    if (document.SystemFileArt == default(int))
                    {
                        if (!(myTable.Rows[0]["Systemfileart"] == DBNull.Value))
                        {
                            document.SystemFileArt = Convert.ToInt32(myTable.Rows[0]["Systemfileart"]);
                        }
                    }
                    
                    // An empty CheckedOut value becomes "0". Enum.Parse accepts numeric strings,
                    // so for example "1" maps to the DocumentStatus member with value 1.
                    document.Status =
                        (DocumentStatus) Enum.Parse(
                        typeof(DocumentStatus),
                        string.IsNullOrEmpty(myTable.Rows[0]["CheckedOut"].ToString()) ? "0" : myTable.Rows[0]["CheckedOut"].ToString());

                    // The checked-out user and computer name are copied independently, each only
                    // when it is still missing.
                    if (document.CheckedOutInformation_.FK_CheckedOutUser == null)
                    {
                        document.CheckedOutInformation_.FK_CheckedOutUser = myTable.Rows[0]["FK_PersonCheckedOutUser"] != DBNull.Value
                            ? (Guid?)myTable.Rows[0]["FK_PersonCheckedOutUser"]
                            : null;
                    }

                    if (document.CheckedOutInformation_.CheckedOutComputerName == null)
                    {
                        if (myTable.Rows[0]["CheckedOutUserComputerName"] is string)
                        {
                            document.CheckedOutInformation_.CheckedOutComputerName = myTable.Rows[0]["CheckedOutUserComputerName"] as string;
                        }
                    }
                    
                    if (document.EncryptedPK == null)
                    {
                        document.EncryptedPK = myTable.Rows[0]["EncryptedPK"] as string;
                    }

                    // IsLink is always overwritten from the row, while DocumentLink is filled only
                    // when it is null.
                    document.Link_.IsLink = Convert.ToBoolean(myTable.Rows[0]["IsDocumentLink"]);
                    if (document.Link_.DocumentLink == null)
                    {
                        document.Link_.DocumentLink = myTable.Rows[0]["DocumentLink"] as string;
                    }
                }

                
                // Group rows add object keys to FK_Objects. The Contains check stops the same key
                // from being added twice when Check runs more than once on a document.
                DataTable myGroupTable = select.DsDaten.Tables["CheckDocumentGruppe"];

                if (myTable.Rows.Count > 0)
                {
                    foreach (DataRow row in myGroupTable.Rows)
                    {
                        if (!document.FK_Objects.Contains((Guid) row["FK_Objekt"]))
                        {
                            document.FK_Objects.Add((Guid) row["FK_Objekt"]);
                        }
                    }
                }


            }

            // Every path ends here, so callers cannot use the return value to tell whether the
            // lookup found anything.
            return true;
        }
    }

    public class CheckDocumentContenttype : ICheckDocument
    {
        public bool Check(Document document)
        {
            return true;
        }
    }
}
