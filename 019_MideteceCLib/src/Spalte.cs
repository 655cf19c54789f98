using System;

namespace Midetec.eCLib
{
   /// <summary>
   /// Zusammenfassung für Spalte.
   /// </summary>
   [Serializable]
   public class Spalte
   {
      private String _Name;

      /// <summary>
      /// Der Name der Spalte.
      /// </summary>
      public string Name
      {
         get
         {
            // An empty name is always returned as null, so callers only have to check for null.
            return _Name == string.Empty ? null : _Name;
         }
         set
         {
            // Stored the same way, so "" and null count as one value.
            _Name = value == string.Empty ? null : value;
         }
      }

      /// <summary>
      /// Die Sichtbarkeit der Spalte im Grid.
      /// </summary>
      public bool Sichtbar;

      /// <summary>
      /// Der Index der Spalte.
      /// </summary>
      public int Index;

      /// <summary>
      /// Gibt an, ob die Spalte im ContextMenü angezeigt werden muss.
      /// </summary>
      public bool InMenueAnzeigen;

      /// <summary>
      /// Die Breite der Spalte im Grid.
      /// </summary>
      public int Breite;

      /// <summary>
      /// Display text for the column. Constructors fall back to the name when it is empty.
      /// </summary>
      public String Translation;

      /// <summary>
      /// Gibt an, ob die Spalte verschiebbar ist..
      /// </summary>
      public bool AllowMove = false;

      /// <summary>
      /// Gibt an, ob die Spalte editierbar ist.
      /// </summary>
      public bool AllowEdit = false;

      /// <summary>
      /// Gibt an, ob die Spalte sortiert werden kann.
      /// </summary>
      public bool AllowSort = false;

      /// <summary>
      /// Gibt an, ob die Spalte für Gruppierung verwendet werden kann.
      /// </summary>
      public bool AllowGroup = false;

      /// <summary>
      /// Gibt an, ob die Spalte in der Breite verändert werden kann.
      /// </summary>
      public bool AllowResize = false;

      /// <summary>
      /// Gibt den Index der Spalte in der Gruppe an.
      /// </summary>
      public int GroupIndex = -1;

      /// <summary>
      /// Konstruktor.
      /// </summary>
      /// <param name="name">Name</param>
      /// <param name="sichtbar">Sichtbarkeit</param>
      /// <param name="index">Index.</param>
      /// <param name="inMenueAnzeigen">Sichtbarkeit im Kontextmenü</param>
      /// <param name="breite">Breite</param>
      /// <param name="translation">Übersetzung</param>
      public Spalte(string name, bool sichtbar, int index, bool inMenueAnzeigen, int breite, string translation)
      {
         Name = name;
         Sichtbar = sichtbar;
         Index = index;
         InMenueAnzeigen = inMenueAnzeigen;
         Breite = breite;
         Translation = translation;
         // Only the empty string is replaced. A null translation stays null.
         if (translation == "")
            Translation = name;
      }

      /// <summary>
      /// Konstruktor.
      /// </summary>
      /// <param name="name">Name</param>
      /// <param name="sichtbar">Sichtbarkeit</param>
      /// <param name="index">Index</param>
      /// <param name="inMenueAnzeigen">Sichtbarkeit im Kontextmenü</param>
      /// <param name="breite">Breite</param>
      /// <param name="translation">Übersetzung</param>
      /// <param name="move">Verschiebbar</param>
      /// <param name="edit">Editierbar</param>
      /// <param name="sort">Sortierbar</param>
      /// <param name="group">Gruppierbar</param>
      /// <param name="resize">Breite veränderbar</param>
      public Spalte(string name, bool sichtbar, int index, bool inMenueAnzeigen, int breite, string translation,
            bool move, bool edit, bool sort, bool group, bool resize)
      {
         Name = name;
         Sichtbar = sichtbar;
         Index = index;
         InMenueAnzeigen = inMenueAnzeigen;
         Breite = breite;
         Translation = translation;
         AllowMove = move;
         AllowGroup = group;
         AllowEdit = edit;
         AllowSort = sort;
         AllowResize = resize;
         // The eleven-argument constructor applies the same fallback after setting the Allow
         // flags. GroupIndex keeps its default of -1.
         if (translation == "")
            Translation = name;
      }

      /// <summary>
      /// Konstruktor.
      /// </summary>
      /// <param name="name">Name</param>
      /// <param name="sichtbar">Sichtbarkeit</param>
      /// <param name="index">Index</param>
      /// <param name="inMenueAnzeigen">Sichtbarkeit im Kontextmenü</param>
      /// <param name="breite">Breite</param>
      public Spalte(string name, bool sichtbar, int index, bool inMenueAnzeigen, int breite)
         : this(name, sichtbar, index, inMenueAnzeigen, breite, name)
      {
      }
   }
}
