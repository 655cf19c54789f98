using System;
using System.Windows.Forms;
using System.IO;

using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Configuration;

namespace Ecert.Onsite.Core.Services
{
    /// <summary>
    /// Runtime-Service für die Anwendung.
    /// </summary>
    public interface IRuntimeService
    {
        event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Unlike the other properties here, this one is settable at runtime.
        /// </summary>
        bool IsTablet { get; set; }

        /// <summary>
        /// Gibt die Version der Anwendung zurück.
        /// </summary>
        Version ApplicationVersion { get; }

        /// <summary>
        /// Gibt die Datendirectory der Anwendung zurück.
        /// </summary>
        DirectoryInfo ApplicationDataDirectory { get; }

        Form ActiveDocument { get; }

        Ecert.Onsite.Core.Configuration.ApplicationProfileElement ActiveProfile
        {
            get;
        }

        WebServiceInspectionOrderLoader Loader
        {
            get;
        }

        /// <summary>
        /// Fordert einen Login vom Benutzer an.
        /// </summary>
        /// <param name="forceNewLogin">Angabe, ob ein neuer Login durchgeführt werden muss.</param>
        /// <returns>Login-Information.</returns>
        LoginInformation RequestLogin(bool forceNewLogin = false);

        void Save();

        /// <summary>
        /// Zeigt das Formular als Document-Window an.
        /// </summary>
        /// <param name="form"></param>
        void ShowAsMdiChild(Form form);

        /// <summary>
        /// Zeigt das Formular als Document-Window an.
        /// </summary>
        /// <param name="form"></param>
        void ShowAsMdiChildWithoutEvents(Form form);

        /// <summary>
        /// Zeigt das Formular als Modaler-Dialog an.
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        DialogResult ShowAsModalDialog(Form form);

        /// <summary>
        /// Non-modal counterpart of ShowAsModalDialog, so no DialogResult comes back.
        /// </summary>
        void ShowAsDialog(Form form);

        /// <summary>
        /// These overloads take an explicit owner window instead of leaving the choice of parent to
        /// the service.
        /// </summary>
        DialogResult ShowAsModalDialog(IWin32Window owner, Form form);

        void ShowAsDialog(IWin32Window owner, Form form);
    }
}
