/*
 * Plain data holder for one person validation result: keys of the validation, entry and form, its
 * type, text and rule, whether it is mandatory, and name, form name and description texts.
 */
using System;

namespace Midetec.eCLib.PersonSubForm
{
    public class PersonValidationResult
    {
        public Guid PK_PersonSubFormValidierung { get; set; }
        public Guid PK_Key { get; set; }
        public Guid FK_Form { get; set; }
        public string Typ { get; set; }
        public string Text { get; set; }
        public string Validation { get; set; }
        public bool Pflicht { get; set; }
        public string Name { get; set; }
        public string FormName { get; set; }
        public string Beschreibung { get; set; }
        public string ValidierungsText { get; set; }

        public PersonValidationResult()
        {
        }
    }
}
