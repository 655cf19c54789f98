/*
 * Reads one person's language settings and the list of all languages, then sets four languages:
 * data, system, user interface and spell check. They go either to the static User or to a given
 * IUser. Only the first settings row is used; if the person has none, defaultSprache is used for
 * all four. The data, interface and spell-check languages pass through GetValidUserSprache, which
 * falls back when a language is not enabled for that purpose, while the system language is taken
 * as it is.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Midetec.eCLib
{
    public static class UserSettingsLoader
    {
        public static void LoadUserSettings(string PK_Person, string defaultSprache)
        {
            Allgemein.AllgemeinesLib lib = new Allgemein.AllgemeinesLib();
            DataTable uss = lib.GetUserSprachenSettings(PK_Person);
            DataTable allSprachen = lib.GetAlleSprachen();

            if (uss.Rows.Count > 0)
            {
                // Each purpose has its own column and its own enable flag: IsDataSprache,
                // IsUISprache or IsSpellSprache.
                User.Sprache = GetValidUserSprache(uss.Rows[0]["SpracheDaten"].ToString(), allSprachen, "IsDataSprache");
                User.SpracheSystem = uss.Rows[0]["SpracheSystem"].ToString();
                User.SpracheUI = GetValidUserSprache(uss.Rows[0]["SpracheUserInterface"].ToString(), allSprachen, "IsUISprache");
                User.SpracheSpellCheck = GetValidUserSprache(uss.Rows[0]["SpracheSpellCheck"].ToString(), allSprachen, "IsSpellSprache");
            }
            else
            {
                User.Sprache = GetValidUserSprache(defaultSprache, allSprachen, "IsDataSprache");
                User.SpracheSystem = defaultSprache;
                User.SpracheUI = GetValidUserSprache(defaultSprache, allSprachen, "IsUISprache");
                User.SpracheSpellCheck = GetValidUserSprache(defaultSprache, allSprachen, "IsSpellSprache");
            }

        }

        /// <summary>
        /// Same steps as the overload above, but the results go to the given user object. Sprache
        /// and SpracheUI are set through a cast to IUserLight, which throws InvalidCastException if
        /// the object does not implement it.
        /// </summary>
        public static void LoadUserSettings(IBusinessLayerBase.Authentication.IUser user, string PK_Person, string defaultSprache)
        {
            Allgemein.AllgemeinesLib lib = new Allgemein.AllgemeinesLib();
            DataTable uss = lib.GetUserSprachenSettings(PK_Person);
            DataTable allSprachen = lib.GetAlleSprachen();

            if (uss.Rows.Count > 0)
            {
                ((IBusinessLayerBase.Authentication.IUserLight)user).Sprache = GetValidUserSprache(uss.Rows[0]["SpracheDaten"].ToString(), allSprachen, "IsDataSprache");
                user.SpracheSystem = uss.Rows[0]["SpracheSystem"].ToString();
                ((IBusinessLayerBase.Authentication.IUserLight)user).SpracheUI = GetValidUserSprache(uss.Rows[0]["SpracheUserInterface"].ToString(), allSprachen, "IsUISprache");
                user.SpracheSpellCheck = GetValidUserSprache(uss.Rows[0]["SpracheSpellCheck"].ToString(), allSprachen, "IsSpellSprache");
            }
            else
            {
                ((IBusinessLayerBase.Authentication.IUserLight)user).Sprache = GetValidUserSprache(defaultSprache, allSprachen, "IsDataSprache");
                user.SpracheSystem = defaultSprache;
                ((IBusinessLayerBase.Authentication.IUserLight)user).SpracheUI = GetValidUserSprache(defaultSprache, allSprachen, "IsUISprache");
                user.SpracheSpellCheck = GetValidUserSprache(defaultSprache, allSprachen, "IsSpellSprache");
            }
        }

        /// <summary>
        /// Looks for a usable language in up to four steps and returns the first hit. First the
        /// exact language with the purpose flag set, then a default variant of its parent culture,
        /// then any variant of it, then the ProgDefault row, and "EN-GB" last. Example: "de-CH" not
        /// enabled for the interface gives parent "de" and pattern "DE-%". A default-marked "DE-DE"
        /// row would then be returned.
        /// </summary>
        private static string GetValidUserSprache(string sprache, DataTable dtSprachen, string filterCol)
        {
            // This value comes back unchanged, before any table lookup and before a CultureInfo is
            // built from it.
            if (sprache.ToLower() == "de-oi") return sprache;

            // The input is upper-cased for the compare, and single quotes are doubled for the
            // filter syntax. On a match the input is returned with its own casing, not the
            // table's.
            DataRow[] drSprachen = dtSprachen.Select("Sprache = '" + sprache.ToUpper().Replace("'", "''") + "' and " + filterCol + " = true");

            if (drSprachen.Length == 0)
            {
                //Suchen, ob eine Sprache mit "sprachOberordnung"-% und Default = 1 vorhanden ist
                string sprachOberordnung = new CultureInfo(sprache).Parent.Name;
                // new CultureInfo throws for names .NET does not know, and that exception leaves
                // this method. For a neutral name such as "de" the parent is the invariant
                // culture, whose name is empty, so the pattern becomes "-%".
                drSprachen = dtSprachen.Select("Sprache like '" + sprachOberordnung.ToUpper() + "-%' and Default = 1");

                //Falls nicht, ob eine einfache Sprache mit "sprachOberordnung"-% vorhanden ist
                if (drSprachen.Length == 0)
                {
                    // Second try inside the same parent culture: variants that are not marked
                    // Default.
                    drSprachen = dtSprachen.Select("Sprache like '" + sprachOberordnung.ToUpper() + "-%' and Default = 0");
                    
                    //Falls nicht, ob die Default-Sprache  EN-GB vorhanden ist
                    if (drSprachen.Length == 0)
                    {
                        // When several rows match, the first row of the Select result wins, here
                        // and in the branches above.
                        drSprachen = dtSprachen.Select("ProgDefault = 1");
                        if (drSprachen.Length > 0) return drSprachen[0]["Sprache"].ToString();
                        else return "EN-GB";
                    }
                    else return drSprachen[0]["Sprache"].ToString();
                }
                else return drSprachen[0]["Sprache"].ToString();
            }
            else return sprache;
        }
    }
}
