using System;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib.SCM
{
    /// <summary>
    /// Klasse zur Übergabe der Argumente für SCMDenormReorg
    /// </summary>
    public class SCMDenormReorgArgs
    {
        /// <summary>
        /// FK des eReta-Komponenten-Knotens
        /// </summary>
        public Guid FK_KDL;
        /// <summary>
        /// FK des Kunden
        /// </summary>
        public Guid FK_Kunde;
        /// <summary>
        /// FK des Produkts (Wenn es geändert wurde, ansonsten Guid.Empty)
        /// </summary>
        public Guid FK_Produkt;
        /// <summary>
        /// Gibt an, ob v_Produkt im Reorg enthalten sein soll
        /// </summary>
        public bool VProdukte;
        /// <summary>
        /// Gibt an, ob v_Tiere im Reorg enthalten sein soll
        /// </summary>
        public bool Tiere;
        /// <summary>
        /// Gibt an, ob v_FlaechenNutzung im Reorg enthalten sein soll
        /// </summary>
        public bool FlaechenNutzung;
        /// <summary>
        /// Gibt an, ob v_Kulturen im Reorg enthalten sein soll
        /// </summary>
        public bool FlaechenNutzungFeldstueck;
        /// <summary>
        /// Gibt an, ob v_Feldstueck im Reorg enthalten sein soll
        /// </summary>
        public bool FeldStueckLandwirt;

        /// <summary>
        /// Standardkonstruktor (Für die SuchmaskenDatenQuellen)
        /// </summary>
        public SCMDenormReorgArgs() { }
        /// <summary>
        /// Konstruktor mit den Defaultwerten
        /// </summary>
        /// <param name="fk_KDL">FK des eReta-Komponenten-Knotens</param>
        /// <param name="fk_Kunde">FK des Kunden</param>
        public SCMDenormReorgArgs(Guid fk_KDL, Guid fk_Kunde) : this()
        {
            // This constructor and PersonKDL produce the same values: all reorg flags set.
            this.FK_KDL = fk_KDL;
            this.FK_Kunde = fk_Kunde;
            this.VProdukte = true;
            this.Tiere = true;
            this.FlaechenNutzung = true;
            this.FlaechenNutzungFeldstueck = true;
            this.FeldStueckLandwirt = true;
        }

        /// <summary>
        /// Für SZPerson/SZKDL/
        /// </summary>
        public static SCMDenormReorgArgs PersonKDL(Guid fk_KDL, Guid fk_Kunde)
        {
            return new SCMDenormReorgArgs()
            {
                FK_KDL = fk_KDL,
                FK_Kunde = fk_Kunde,
                VProdukte = true,
                Tiere = true,
                FlaechenNutzung = true,
                FlaechenNutzungFeldstueck = true,
                FeldStueckLandwirt = true
            };
        }

        /// <summary>
        /// Für SZProdukt
        /// </summary>
        /// <param name="fk_Kunde">FK des Kunden</param>
        /// <param name="fk_Produkt">FK des Produkts (Wenn es geändert wurde, ansonsten Guid.Empty)</param>
        public static SCMDenormReorgArgs ReorgProdukte(Guid fk_Kunde, Guid fk_Produkt)
        {
            // Only the product view is rebuilt; KDL stays Guid.Empty.
            return new SCMDenormReorgArgs()
            {
                FK_Kunde = fk_Kunde,
                FK_Produkt = fk_Produkt,
                VProdukte = true,
            };
        }

        /// <summary>
        /// Für SZTiergruppe
        /// </summary>
        /// <param name="fk_Kunde">FK des Kunden</param>
        /// <param name="fk_Tiergruppe">FK der Tiergruppe</param>
        public static SCMDenormReorgArgs ReorgTiere(Guid fk_Kunde, Guid fk_Tiergruppe)
        {
            return new SCMDenormReorgArgs()
            {
                FK_Kunde = fk_Kunde,
                FK_Produkt = fk_Tiergruppe,
                Tiere = true
            };            
        }

        /// <summary>
        /// Für Flaeche/Kulturen/FLN
        /// </summary>
        /// <param name="fk_Kunde">FK des Kunden</param>
        /// <param name="fk_FlaechenXX">Guid.Empty für Features, FK_KDLFlaechenZusatz für KDLFlaechenZusatz und FK_KDLFlaechenNutzung für FlaechenNutzung</param>
        public static SCMDenormReorgArgs ReorgKulturen(Guid fk_Kunde, Guid fk_FlaechenXX, bool flaechenNutzung, bool flaechenNutzungFeldstueck, bool feldStueckLandwirt)
        {
            return new SCMDenormReorgArgs()
            {
                FK_Kunde = fk_Kunde,
                FK_Produkt = fk_FlaechenXX,
                FlaechenNutzung = flaechenNutzung,
                FlaechenNutzungFeldstueck = flaechenNutzungFeldstueck,
                FeldStueckLandwirt = feldStueckLandwirt,
            };
        }
    }
}
