using System;
using ValnoVio.eCInterfaces.Navigation;
namespace ValnoVio.eCInterfaces.Navigation
{
    /// <summary>
    /// Jumps to inbox, outbox or phone note records by their key.
    /// </summary>
    public interface ICorrespondenceNavHandler : INavigationHandler
    {
        /// <summary>
        /// Go to Posteingang with PK.
        /// </summary>
        /// <param name="PK_Posteingang">Primary key of Posteingang</param>
        void GotoPosteingang( Guid PK_Posteingang );
        /// <summary>
        /// Go to Postausgang with PK.
        /// </summary>
        /// <param name="PK_Postausgang">Primary key of Postausgang</param>
        void GotoPostausgang( Guid PK_Postausgang );
        /// <summary>
        /// Go to Telefonnotiz with PK.
        /// </summary>
        /// <param name="PK_Telefonnotiz">Primary key of Telefonnotiz</param>
        void GotoTelefonnotiz( Guid PK_Telefonnotiz );
    }
}
