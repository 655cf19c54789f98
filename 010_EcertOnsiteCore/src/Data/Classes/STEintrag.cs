namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Generische Klasse, die einen Eintrag aus der Datenbanktabelle 
    /// ST...베verk륲pert, mit denen (ohne Filterung der Eintr敬e) die 
    /// ComboBoxen gef쏣lt werden.
    /// </summary>
	public class STEintrag
	{
	    /// <summary>
	    /// Liefert oder setzt den Prim酺schl未seln
	    /// </summary>
		public object PK_ST { get; set; }
	    /// <summary>
	    /// Liefert oder setzt den Namen
	    /// </summary>
		public string Bezeichnung { get; set; }
	    /// <summary>
	    /// Liefert oder setzt den Code
	    /// </summary>
		public string Code { get; set; }
	    /// <summary>
	    /// Liefert die Reihung
	    /// </summary>
        public int Reihnung { get; set; }
	}
}
