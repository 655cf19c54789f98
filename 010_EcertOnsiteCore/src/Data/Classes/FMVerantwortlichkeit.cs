/*
 * Holds one responsibility record: a key, its text, a key of the responsible person, and a name.
 * The constructor is the only place values are set, because the setters are private. Values are
 * stored exactly as passed, without checks, so null is kept.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
    public class FMVerantwortlichkeit
    {
        public FMVerantwortlichkeit(
            object pk_Verantwortlichkeit,
            string verantwortlichkeit,
            object fk_PersonVerantwortlich,
            string name)
        {
            this.PK_Verantwortlichkeit = pk_Verantwortlichkeit;
            this.Verantwortlichkeit = verantwortlichkeit;
            this.FK_PersonVerantwortlich = fk_PersonVerantwortlich;
            this.Name = name;
        }

        #region Public Properties

        public object PK_Verantwortlichkeit { get; private set; }

        public string Verantwortlichkeit { get; private set; }

        public object FK_PersonVerantwortlich { get; private set; }

        public string Name { get; private set; }

        #endregion Public Properties
    }
}
