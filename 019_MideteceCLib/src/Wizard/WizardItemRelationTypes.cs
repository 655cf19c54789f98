namespace Midetec.eCLib.Wizard
{
    /// <summary>
    /// Stores the PKs of the different Wizard ItemRelationTypes:
    /// KDL
    /// </summary>
    public enum WizardItemRelationTypes
    {
        /// <summary>
        /// 1 is the stored PK of this relation type, so the value must stay fixed.
        /// </summary>
        KDL = 1,
    }
}
