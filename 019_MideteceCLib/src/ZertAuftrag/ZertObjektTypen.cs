/*
 * Lists certification object types with fixed integer keys. Invalid is 0, so an unset field of
 * this type reads as Invalid, and every other member casts to its exact number.
 */
using System;

namespace Midetec.eCLib.ZertAuftrag
{
    /// <summary>
    /// Enum for Objekttypen passend zur NFK-Tabelle [$(TblZertObjektTypen)] bwz. [QaDB47].[ZertObjektTypen]
    /// </summary>
    public enum ZertObjektTypen
    {
        Invalid = 0,
        HProdukte = 3060866,
        KulturZertifizierung = 3060868,
        LohnProdukte = 3060869,
        Tiergruppe = 3060873,
        VProdukte = 3060875,
        FelderKulturZertifizierung = 3060893,
        FeldStueckeZertifizierung = 3060894,
        Trainer = 3060975,
        Courseware = 3060977,
        ManagementSystem = 3062942,
        PruefungsAufsicht = 3080790,
        Infrastruktur = 3080792,

    }
}
