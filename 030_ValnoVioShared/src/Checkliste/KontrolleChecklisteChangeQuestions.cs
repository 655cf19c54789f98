using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces.Checkliste;

namespace ValnoVio.Shared.Checkliste
{
    public class KontrolleChecklisteChangeQuestions
    {
        public delegate DataTable MassnahmenLoadDelegate(Guid[] pk_Kontrollecheckliste);
        public readonly MassnahmenLoadDelegate MassnahmenLoad;

        public delegate DataTable MassnahmenReihungLoadDelegate(Guid fk_letifadenReihungDetail);
        public readonly MassnahmenReihungLoadDelegate MassnahmenReihungLoad;

        public readonly bool KontFertig;

        public KontrolleChecklisteChangeQuestions(MassnahmenLoadDelegate massnahmenLoadDelegate, MassnahmenReihungLoadDelegate massnahmenReihungLoadDelegate, bool kontFertig)
        {
            this.MassnahmenLoad = massnahmenLoadDelegate;
            this.MassnahmenReihungLoad = massnahmenReihungLoadDelegate;
            this.FK_STKontrollErgebnis = int.MinValue;
            this.KontFertig = kontFertig;
            this.Visited = new List<Guid>();
        }

        public enum SetorRemove
        {
            NoAction = 0,
            Set,
            Remove,
            // Only a question is asked; nothing is set or removed by itself.
            AskOnly
        }

        /// <summary>
        /// Ergebnis des Aufrufes
        /// </summary>
        public bool IsOK { get { return !this.MassnahmenCheck && !this.SubAntwortenCheck && this.Aktion != SetorRemove.NoAction; } }
        /// <summary>
        /// Ob das "Model" auch ausgeführt wurde,<br />
        /// also ob die Änderungen das Model durchgelaufen sind
        /// </summary>
        public bool ExecutedOK { get; set; }
        
        public SetorRemove Aktion { get; set; }
        /// <summary>
        /// Ergbnis das gesetzt werden soll, wird beim Addieren von Points verwendet
        /// </summary>
        public int FK_STKontrollErgebnis { get; set; }

        public bool MassnahmenCheck { get; set; }
        
        /// <summary>
        /// Beim Aktualisieren des Ergebnis wird beim 'Remove' der Massnahmen gefragt, ob die Massnahmen beibehalten werden sollen.<br />
        /// </summary>
        public bool MassnahmenBeibehalten { get; set; }
        
        public bool SubAntwortenCheck { get; set; }

        public MassnahmenBegruendungEnum MussBegruenden { get; set; }
        public string Begruendung { get; set; }
        public bool IgnoreInaktiv { get; set; }

        /// <summary>
        /// Rows die kommiitet werden müssen, eben (JaNein update)
        /// </summary>
        public List<DataRow> Modified { get; set; }
        /// <summary>
        /// Nicht mehrfach bearbeiten/beschreiben;
        /// (PK_Tree, weil zb. beim Achsen eine andere PK_CL haben, die dann wieder ein update kriegen würden)
        /// </summary>
        public List<Guid> Visited { get; set; }
    }
}
