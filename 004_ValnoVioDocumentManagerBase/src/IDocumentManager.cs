using DocumentManagerBase;
using System;
using System.Collections.Generic;
using System.IO;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Das Interface stellt die Methoden zurverfügung, um Dokumente von Dokumentquellen -original- zu Dokumenten - (Ziel)Systemen (Archiv, Filemanager, SPSService o.ä.) - zu übertragen
    /// Wichtig ist, welchen Medientyp das Dokument hat. (Dokumentvarianten siehe im klsDefs nach)  
    /// Nehmen wir an, wir haben ein Dokument als Papier gescannt, so enthält das Dokument lediglich die Rohbilder. Das Dokument muss "gelesen" -Document.Read- werden
    /// in diesem Fall muss ein Image an GdPicture übergeben werden, dieses wird "gelesen" und mit Hilfe von GdPicture in ein PDF umgerechnet.
    /// ansonsten steht eine versandfertiges Dokument zurverfügung
    /// </summary>
    public interface IDocumentManager
    { 
        /// <summary>
        /// Open the document of type Document to show the content
        /// </summary>
        /// <param name="document">A Document</param>
        void Transfer(TransferArt transferArt, Document document);

        /// <summary>
        /// Open the document of type Document to show the content,before opening do the action
        /// </summary>
        /// <param name="document">A Document</param>
        /// <param name="action">An action</param>
        void Transfer(TransferArt transferArt, Document document, Action action);

        /// <summary>
        /// Open the document of type Document to show the content, after opening do the customPostAction
        /// </summary>
        /// <param name="document">A Document</param>
        /// <param name="customPostAction">An action</param>
        void Transfer(TransferArt transferArt, Document document, CustomPostActionDelegate customPostActionFunction);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        ///  <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Unlike the other filename overloads, this one takes two person keys and no path, stream
        /// or file. Passing null for both keys makes the call ambiguous with the (filename,
        /// pathToFile, pk_Person) overload, because a null literal converts equally well to string
        /// and to Guid?, so the compiler rejects it. Cast the nulls, for example (Guid?)null, to
        /// bind here.
        /// </summary>
        void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// T appears only in the return type, so the compiler cannot infer it and every call must
        /// name it, as in Transfer&lt;SomeDocument&gt;(...). Calling without a type argument binds
        /// to the void overload above, so no document comes back.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Action action, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Action action, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Action action, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Action action, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Action action, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Action action, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Action action, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Action action, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf</param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey) where T : Document;


        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param> 
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="pathToFile">Der Pfad mit Name des Dokumentes
        ///                         Beispiel:
        ///                                  d:\Test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, Action postAction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the only overload that takes readOnly. The pk and postAction overload below it
        /// has no such flag, so which of the two is used decides whether any read-only choice is
        /// made at all. Pass the flag as a named argument (readOnly: true) so a bare literal next
        /// to pk cannot be misread.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, bool readOnly, Action postAction, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// There is no generic counterpart that takes readOnly, so a caller who needs both the
        /// returned document and the flag cannot get them from one call. As with every generic
        /// overload here, T must be written out because nothing in the parameters lets the compiler
        /// infer it.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Action postAction, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, CustomPostActionDelegate customPostActionDelegate, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, CustomPostActionDelegate customPostActionDelegate, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, bool checkRollen, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param> 
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// subjectDate is a non-nullable DateTime, so every call must supply a date. Code that has
        /// no date can only pass a sentinel such as default(DateTime), which is DateTime.MinValue,
        /// and nothing in this signature distinguishes that from a real date. systemFileArt is a
        /// plain int, so no value range is enforced by the compiler.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic twin of the overload above and carries the same parameter rules. The
        /// person keys are two adjacent Guid? values, so swapping pk_Person and pk_Person2 compiles
        /// without warning. Use named arguments when both are set.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// filename and pathToFile are adjacent strings, so the compiler cannot catch them being
        /// swapped. Dropping filename changes the binding to the overload just above, which takes
        /// pathToFile directly after pk. Named arguments keep the two apart.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// It has the same two adjacent string parameters as the void version, so the same swap
        /// risk applies. It also has four Guid-typed values in a row if fk_Objects is counted,
        /// which makes positional calls easy to misalign.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// FileInfo caches attributes such as Exists and Length from the first time they are read
        /// and does not update them until Refresh is called. A FileInfo built before the file was
        /// written or replaced can therefore report stale values to whatever reads it during the
        /// transfer.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the FileInfo overload above, with the same caching behaviour
        /// of FileInfo and the same need to name T explicitly.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// Kürzeste Form einen Dokument als Datei zu übergeben (entspricht filename auf filePath)
        /// </summary>
        /// <typeparam name="T">Doumentenart</typeparam>
        /// <param name="filename">Der Dateiname inkl. Erweiterung
        /// Der Name des Dokumentes
        ///                         Beispiel:
        ///                                  test.pdf
        /// </param>
        /// <param name="pk_Person">Der FK zu einem Personenobjekt
        ///                         Beispiel:
        ///                                  4557c017-2f29-4bc8-9a55-3b3cfeae8c6a
        /// </param>
        /// <param name="filemanagerFormKey">Filemanagerformkey
        /// </param>
        /// <returns>das Dokument</returns>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Because stream is passed by ref, the argument must be a local variable or field, not a
        /// property or a method result. After the call the variable may refer to a different Stream
        /// than before. Any later read, seek or dispose must go through that variable and not
        /// through an earlier copy of the reference.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// The same ref rules as above apply. The caller's stream variable may have been reassigned
        /// when the returned document arrives, so take it from the variable after the call.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// documentWebStatus is int?, so null and 0 are different arguments and must not be treated
        /// as interchangeable. At the pk level only the ref-stream form carries this parameter. The
        /// filename-level overloads that take it use a plain, non-ref Stream instead.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic twin of the overload above. It combines the ref-stream reassignment
        /// rule with the null-versus-zero distinction on documentWebStatus.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// fk_Objects is an array and arrays are reference types, so the callee sees the caller's
        /// array itself and could read or change its elements. A null middle argument is ambiguous
        /// here: a null literal fits Guid[], Guid?, string, Action, RenameItem and DeleteLinkItem
        /// in the sibling three-argument overloads alike. Cast it to bind this one.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// T cannot be inferred and must be named. The same null ambiguity in the middle argument
        /// applies as for the void overload above.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// This takes a pathToFile string together with the object keys and no person key. Adding
        /// one Guid? between pathToFile and fk_Objects silently moves the call to the overload that
        /// takes pk_Person.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the path-plus-objects overload above.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The ref stream argument must be an assignable variable and may point elsewhere after the
        /// call. fk_Objects is shared with the caller, not copied by the language.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the ref-stream plus object-keys overload above, with the
        /// same ref rules.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// This has the same leading types as the (pk, pk_Person, pk_Person2, fk_Objects) overload
        /// except for the second person key. Leaving out or adding one Guid? argument changes which
        /// overload is bound without any compiler warning.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic twin of the overload above, with the same sensitivity to how many
        /// Guid? arguments are given.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// This differs from the overload two pairs above only by the pk_Person argument. Passing
        /// null for pk_Person still binds here, because Guid? accepts null, so a missing person is
        /// expressed by null, not by omitting the argument.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the path, person and objects overload above.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The ref stream must be a variable and may be replaced by the call. pk and pk_Person are
        /// both Guid? and sit on either side of the stream, so misordering them still compiles.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the ref-stream, person and objects overload above.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The copy overload is the only item-based one that also takes two person keys. Both are
        /// Guid? and adjacent, so they are easy to swap positionally. CopyItem is the argument that
        /// selects this overload, so its static type, not its runtime type, decides the binding.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, CopyItem copyItem, Guid? fk_person, Guid? fk_person2, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic copy overload. T must be named, and the two person keys carry the
        /// same swap risk as in the void form.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, CopyItem copyItem, Guid? fk_person, Guid? fk_person2, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Overloads are chosen from the static type of the third argument. A null literal there is
        /// ambiguous across the rename, unlink, person, path, object and action overloads, so a
        /// typed variable or a cast is needed.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic rename overload, with the same null-argument ambiguity as the void
        /// form.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The unlink item selects this overload by its static type, exactly as the rename item
        /// does above. A DeleteLinkItem held in a variable of a base or object type will not bind
        /// here.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, DeleteLinkItem deleteLinkItem, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic unlink overload. T must be named because it cannot be inferred from
        /// the arguments.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, DeleteLinkItem deleteLinkItem, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The rename item is combined with a path string here. Moving pathToFile after the item
        /// does not compile, because no overload has that order.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic form of the path-plus-rename overload above.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// The rename item is combined with a ref stream, so the stream variable may be reassigned
        /// by the call and cannot be a property.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey);
 
        /// <summary>
        /// This is the generic form of the ref-stream rename overload above, with the same ref
        /// rules.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Package mode exists only in this ref-stream form. There is no filename, path or FileInfo
        /// variant, so packaging always goes through a stream variable that the call may replace.
        /// </summary>
        void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, PackageMode packageMode, FilemanagerFormKey filemanagerFormKey);

        /// <summary>
        /// This is the generic packaging overload. T must be named, and the stream argument follows
        /// the same ref rules.
        /// </summary>
        T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, PackageMode packageMode, FilemanagerFormKey filemanagerFormKey) where T : Document;

        /// <summary>
        /// Transfer( a Document (the source) to a target system (file, database etc.).
        /// You can controle the process via the given OnStartTransfer,OnStopTransfer and so on Delegate methods
        /// </summary>
        void Transfer(TransferArt transferArt, TransferItem transferItem);

        /// <summary>
        /// When these are field-like events in the implementation, each subscription keeps its
        /// handler's target reachable for as long as the implementing object lives. A short-lived
        /// listener should remove its handlers when it is done.
        /// </summary>
        event TransferDelegate OnStartTransfer;
        /// <summary>
        /// If raised as an ordinary multicast invocation, an exception thrown by one handler stops
        /// the handlers after it and surfaces in whatever code raised the event.
        /// </summary>
        event TransferDelegate OnStopTransfer;
        event TransferDelegate OnCanceledTransfer;
        event TransferDelegate OnErrorTransfer;
        event TransferDelegate OnWaitingTransfer;
        event TransferDelegate OnFinishedTransfer;
        event TransferDelegate OnPackageTransfer;
        /// <summary>
        /// OnPostAction uses PostActionDelegate rather than TransferDelegate, so a TransferDelegate
        /// instance cannot be attached to it even when the signatures look alike. Only a method
        /// group or a lambda can be converted.
        /// </summary>
        event PostActionDelegate OnPostAction;

        /// <summary>
        /// Visualizer auf den Session Stack packen
        /// </summary>
        /// <param name="IVisualizer"></param>
        void RegisterVisualizer(IVisualize IVisualizer);
    }
}
