/*
 * Wizard page logic comes in two parts. IWizardLogik loads data for a wizard and its object and
 * decides whether saving may go ahead. IWizardForm, one page, adds initialisation with its wizard
 * and item, handlers for leaving and activating the page, and the commands, logic parts and custom
 * items it contributes.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces.Wizard
{
    using System;

    public interface IWizardLogik
    {
        #region load & save handler

        void LoadData( Guid pk_Wizard, Guid fk_Objekt );

        /// <summary>
        /// called before save
        /// </summary>
        /// <returns>true if saving is allowed else false</returns>
        bool SaveData( WizardItem item );

        #endregion
    }

    [ComVisible( false )]
    public interface IWizardForm : IWizardLogik
    {
        #region basic properties

        void Init( IWizard wizard, WizardItem item );

        WizardItem WizardItem { get; }

        IWizard Wizard { get; }

        #endregion

        #region Events

        void OnPageBeforeLeave( object sender, WizardChangeEventArgs args );

        void OnPageActivate( object sender, WizardChangeEventArgs args );

        #endregion

        #region init

        /// <summary>
        /// GetLogik yields IWizardLogik parts, so a page can spread its load and save work over
        /// several objects.
        /// </summary>
        IEnumerable<IWizardLogik> GetLogik();

        [ComVisible( false )]
        IEnumerable<IWizardCommand> GetWizardCommands();

        void AddCustomWizardItems( WizardItem parent );
        #endregion
    }
}
