/*
 * Builds a Knockout-bound toolbar as an ASP.NET WebControl. Callers put buttons into a keyed
 * dictionary in one of three ways: directly, as standard page buttons chosen by flags, or as a
 * back, position and forward trio for stepping through a list. Each button is passed through a
 * localization store, keyed by object name and mode, which can replace its text and help and can
 * only hide or disable it. At render time the control writes an empty list plus an HTML template,
 * then serializes the shown buttons, sorted, to JSON and registers a script that hands them to the
 * client toolbar. The edit-mode and test-mode flags are read once from the hosting page and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApp.Interfaces.Toolbar;
using WebApp.WebPageFramework;
using WebApp.Interfaces;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Keyed button store and renderer; the attribute gives the markup a designer inserts when the
    /// control is dropped on a page.
    /// </summary>
    [ToolboxData("<{0}:KoMultiToolbar runat=server></{0}:KoMultiToolbar>")]
    public sealed class KoMultiToolbar : WebControl, IMultiToolbar
    {
        /// <summary>
        /// Default control ID. Render also uses it as the prefix of the template id, so with this
        /// default the template is named Tbdtmplt.
        /// </summary>
        public const string IDMain = "T";

        /// <summary>
        /// The ID is set first so that Render's element id and template id derive from it, and the
        /// button dictionary starts empty.
        /// </summary>
        public KoMultiToolbar(string id = IDMain)
        {
            ID = id;
            ToolbarButtons = new Dictionary<string, KoToolbarButton>();
        }


        /// <summary>
        /// Buttons by key. Adding with an existing key replaces the entry, except on the flag path,
        /// which keeps the first one. Client order comes from sorting the values, not from
        /// insertion order.
        /// </summary>
        public Dictionary<string, KoToolbarButton> ToolbarButtons { get; private set; }

        /// <summary>
        /// Enum-keyed overload: the key is the enum name as text. The arguments after commandKey
        /// are passed by name, so asContextMenu keeps its default of false.
        /// </summary>
        public void AddToolbarButton(
                PageButtonsEnum type,
                string text,
                string objectName,
                string modus,
                MultiToolbarButtonSize size = MultiToolbarButtonSize.Large,
                int? sort = null,
                string alternativeImage = null,
                string helpText = null,
                bool enabled = true,
                bool visible = true,
                string dataAttribute = null,
                MultiToolbarGroup group = MultiToolbarGroup.Left,
                MultiToolbarButtonBehaviour behaviour = MultiToolbarButtonBehaviour.Default,
                string commandValue = null,
                bool notLocalizable = false,
                string cssClass = null,
                PageButtonsEnum commandKey = PageButtonsEnum.Null,
                bool allowUiSetVisible = false,
                bool? checkPageValid = null,
                bool? checkTrackDirty = null
            )
        {
            this.AddToolbarButton(type.ToString(), text, objectName, modus, size, sort, alternativeImage, helpText
                , enabled, visible, dataAttribute, group, behaviour, commandValue, notLocalizable, cssClass, commandKey,
                allowUiSetVisible: allowUiSetVisible, checkPageValid: checkPageValid, checkTrackDirty: checkTrackDirty);
        }
        
        /// <summary>
        /// XvonY
        /// </summary>
        /// <param name="Objekt">Objektname für Frontendmeldung</param>
        /// <param name="ObjektModus">Objektmodus für Frontendmeldung</param>
        public void AddToolbarButton_XvY(
            string Objekt,
            string ObjektModus,
            List<string> ItemList,
            string ItemKey
            )
        {
            bool hasPrev = true;
            bool hasNext = true;
            int itemCount = 0;
            int indexItem = 0;
            if (ItemList != null)
            {
                itemCount = ItemList.Count;
                // Position is one-based. For items A, B, C and key B, indexItem is 2, neither
                // arrow is disabled and the label reads 2/3. A key that is not in the list makes
                // IndexOf return -1, so indexItem is 0 and the label reads 0/3.
                indexItem = ItemList.IndexOf(ItemKey) + 1;
                if (indexItem == 1)
                {
                    hasPrev = false;
                }
                // Turns Next off when no item follows: with three items and key C, indexItem 3
                // gives 4 > 3.
                if ((indexItem + 1) > itemCount)
                {
                    hasNext = false;
                }
            }
            else
            {
                // A null list disables both arrows, and the label reads 0/0.
                hasPrev = false;
                hasNext = false;
            }

            // Sorts 7, 8 and 9 keep Prev, the counter and Next together in that order. Both arrows
            // are commands carrying Prev or Next as their value, and both ask for page validation.
            AddToolbarButton(
                 "Prev",
                 "",
                 Objekt,
                 ObjektModus,
                 MultiToolbarButtonSize.Large,
                 7,
                 enabled: hasPrev,
                 behaviour: MultiToolbarButtonBehaviour.Command,
                 commandValue: "Prev",
                 cssClass: "tbbZurueck",
                 commandKey: PageButtonsEnum.Navigation,
                 checkPageValid: true
                 );

            // The counter is a disabled, non-localizable button whose text is the position label.
            // Because its key is fixed, a later call replaces it instead of adding a second one.
            AddToolbarButton(
             "Text_XvY",
             indexItem.ToString() + "/" + itemCount.ToString(),
             Objekt,
             ObjektModus,
             MultiToolbarButtonSize.Medium,
             sort: 8,
             enabled: false,
             notLocalizable: true
             );

            AddToolbarButton(
             "Next",
             "",
             Objekt,
             ObjektModus,
             MultiToolbarButtonSize.Large,
             9,
             enabled: hasNext,
             behaviour: MultiToolbarButtonBehaviour.Command,
             commandValue: "Next",
             cssClass: "tbbVor",
             commandKey: PageButtonsEnum.Navigation,
             checkPageValid: true
             );
        }

        /// <summary>
        /// VonZurueck
        /// </summary>
        /// <param name="Objekt">Objektname für Frontendmeldung</param>
        /// <param name="ObjektModus">Objektmodus für Frontendmeldung</param>
        public void AddToolbarButton_VorZurueck(
            string Objekt,
            string ObjektModus,
            List<string> ItemList,
            string ItemKey
            )
        {

            // isFirst is passed as the enabled flag of the back button and isLast as that of the
            // forward button; each ends false at its own end of the list.
            bool isFirst = true;
            bool isLast = true;
            int count = 0;
            if (ItemList != null)
            {
                count = ItemList.Count;
                // An empty list adds no buttons at all. A null list adds none either, since
                // everything below sits inside the null check.
                if (count == 0)
                {
                    return;
                }

                // Same one-based position as in AddToolbarButton_XvY: with four items and the key
                // at index 3, index is 4, so 5 > 4 turns the forward button off.
                int index = ItemList.IndexOf(ItemKey) + 1;
                if (index == 1)
                {
                    isFirst = false;
                }
                if ((index + 1) > count)
                {
                    isLast = false;
                }

                // Unlike the XvY variant, these buttons are keyed by the enum names Zurueck and
                // Vor and keep commandKey Null, while their command values stay Prev and Next.
                // Added before SetToolbarPageButtons, they are kept over the flag buttons of the
                // same name.
                AddToolbarButton(
                     PageButtonsEnum.Zurueck,
                     "",
                     Objekt,
                     ObjektModus,
                     MultiToolbarButtonSize.Large,
                     7,
                     enabled: isFirst,
                     behaviour: MultiToolbarButtonBehaviour.Command,
                     commandValue: "Prev",
                     cssClass: "tbbZurueck",
                     checkPageValid: true
                     );

                // Shares the Text_XvY key with AddToolbarButton_XvY, so calling both methods
                // leaves a single counter, the one from the later call.
                AddToolbarButton(
                     "Text_XvY",
                     index.ToString() + "/" + count.ToString(),
                     Objekt,
                     ObjektModus,
                     MultiToolbarButtonSize.Medium,
                     sort: 8,
                     enabled: false,
                     notLocalizable: true
                     );

                AddToolbarButton(
                   PageButtonsEnum.Vor,
                     "",
                     Objekt,
                     ObjektModus,
                     MultiToolbarButtonSize.Large,
                     9,
                     enabled: isLast,
                     behaviour: MultiToolbarButtonBehaviour.Command,
                     commandValue: "Next",
                     cssClass: "tbbVor",
                     checkPageValid: true
                     );
            }
        }

        /// <summary>
        /// Every other public add method ends here; SetToolbarPageButtons does not, since it builds
        /// its buttons directly.
        /// </summary>
        public void AddToolbarButton(
               string key,
               string text,
               string objectName,
               string modus,
               MultiToolbarButtonSize size = MultiToolbarButtonSize.Large,
               int? sort = null,
               string alternativeImage = null,
               string helpText = null,
               bool enabled = true,
               bool visible = true,
               string dataAttribute = null,
               MultiToolbarGroup group = MultiToolbarGroup.Left,
               MultiToolbarButtonBehaviour behaviour = MultiToolbarButtonBehaviour.Default,
               string commandValue = null,
               bool notLocalizable = false,
               string cssClass = null,
               PageButtonsEnum commandKey = PageButtonsEnum.Null,
               bool asContextMenu = false,
               bool allowUiSetVisible = false,
               bool? checkPageValid = null,
               bool? checkTrackDirty = null
           )
        {
            // A null or empty key adds nothing and raises no error.
            if (String.IsNullOrEmpty(key)) return;
            int sortVal = 0;
            // Without an explicit sort, the button takes the highest sort already present, not one
            // above it, clamped to at least 0. With buttons at 7, 8 and 9 it gets 9; with no
            // buttons it gets 0. Order among equal values then rests on the button type's
            // comparison.
            if (!sort.HasValue)
            {
                if (ToolbarButtons.Count > 0)
                    sortVal = ToolbarButtons.Select(btn => btn.Value.Sort).Max();

                if (sortVal < 0) sortVal = 0;
            }
            else
            {
                sortVal = sort.Value;
            }

            // Caller values go in first. The localization below may overwrite Text and HelpText,
            // and it can turn Visible and Enabled off but never on.
            var tb = new KoToolbarButton(key)
            {
                CommandValue = commandValue
                ,
                Text = text
                ,
                AlternativeImage = alternativeImage
                ,
                HelpText = helpText
                ,
                Enabled = enabled
                ,
                Visible = visible
                ,
                Sort = sortVal
                ,
                Size = size
                ,
                Group = group
                ,
                Behaviour = behaviour
                ,
                DataAttribute = dataAttribute
                ,
                NotLocalizable = notLocalizable
                ,
                CssClass = cssClass
                ,
                CommandKey = commandKey,
                AsContextMenu = asContextMenu,
                AllowUiSetVisible = allowUiSetVisible,
                CheckPageValid = checkPageValid,
                CheckTrackDirty = checkTrackDirty
            };

            // Runs before the store, so the dictionary only ever receives the already localized
            // button.
            locSecBindToolbarButton(objectName, modus, tb);

            // Indexer assignment replaces any button with the same key instead of throwing.
            ToolbarButtons[key] = tb;
        }

        /// <summary>
        /// Overwrites the two flags instead of combining them, so it can show or enable a button
        /// that localization had turned off. For an unknown key it changes nothing and returns
        /// false.
        /// </summary>
        public bool SetToolBarButtonRights(string key, bool visible, bool enabled)
        {
            if (ToolbarButtons.ContainsKey(key))
            {
                var tb = ToolbarButtons[key];
                tb.Visible = visible;
                tb.Enabled = enabled;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one standard button for each flag set in buttons. Sorts below 100000 go to the
        /// Right group. The 100xxx sorts go to Middle, except Feedback, CustomFieldFeedback, Lock
        /// and Print, which go to Right.
        /// </summary>
        public void SetToolbarPageButtons(PageButtonsEnum buttons, string objektName, string modus)
        {
            // Kept in fields because addPageButtonEnumToToolbar reads them instead of taking them
            // as arguments, so they are set before the first add below.
            _objektName = objektName;
            _modus = modus;

            // When OK is present, Uebernehmen and Neu are drawn small instead of large.
            var hasOk = buttons.HasFlag(PageButtonsEnum.OK);
            if (buttons.HasFlag(PageButtonsEnum.OK)) addPageButtonEnumToToolbar(PageButtonsEnum.OK, MultiToolbarButtonSize.Large, 1, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Abbrechen)) addPageButtonEnumToToolbar(PageButtonsEnum.Abbrechen, MultiToolbarButtonSize.Small, 100099, MultiToolbarGroup.Middle);
            if (buttons.HasFlag(PageButtonsEnum.Uebernehmen)) addPageButtonEnumToToolbar(PageButtonsEnum.Uebernehmen, hasOk ? MultiToolbarButtonSize.Small : MultiToolbarButtonSize.Large, 2, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Neu)) addPageButtonEnumToToolbar(PageButtonsEnum.Neu, hasOk ? MultiToolbarButtonSize.Small : MultiToolbarButtonSize.Large, 5, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Speichern)) addPageButtonEnumToToolbar(PageButtonsEnum.Speichern, MultiToolbarButtonSize.Small, 3, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.NeuSpeichern)) addPageButtonEnumToToolbar(PageButtonsEnum.NeuSpeichern, MultiToolbarButtonSize.Small, 4, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Loeschen)) addPageButtonEnumToToolbar(PageButtonsEnum.Loeschen, MultiToolbarButtonSize.Small, 6, MultiToolbarGroup.Right);
            // Storno shares sort 5 with Neu, so when both are present their relative order rests
            // on the button comparison.
            if (buttons.HasFlag(PageButtonsEnum.Storno)) addPageButtonEnumToToolbar(PageButtonsEnum.Storno, MultiToolbarButtonSize.Small, 5, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Zurueck)) addPageButtonEnumToToolbar(PageButtonsEnum.Zurueck, MultiToolbarButtonSize.Small, 8, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Vor)) addPageButtonEnumToToolbar(PageButtonsEnum.Vor, MultiToolbarButtonSize.Small, 9, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Fertigstellen)) addPageButtonEnumToToolbar(PageButtonsEnum.Fertigstellen, MultiToolbarButtonSize.Large, 10, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Edit)) addPageButtonEnumToToolbar(PageButtonsEnum.Edit, MultiToolbarButtonSize.Large, 11, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Search)) addPageButtonEnumToToolbar(PageButtonsEnum.Search, MultiToolbarButtonSize.Large, 12, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Excel)) addPageButtonEnumToToolbar(PageButtonsEnum.Excel, MultiToolbarButtonSize.Small, 100020, MultiToolbarGroup.Middle);
            if (buttons.HasFlag(PageButtonsEnum.UndoFilter)) addPageButtonEnumToToolbar(PageButtonsEnum.UndoFilter, MultiToolbarButtonSize.Small, 100021, MultiToolbarGroup.Middle);
            if (buttons.HasFlag(PageButtonsEnum.Feedback)) addPageButtonEnumToToolbar(PageButtonsEnum.Feedback, MultiToolbarButtonSize.Large, 100022, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.CustomFieldFeedback)) addPageButtonEnumToToolbar(PageButtonsEnum.CustomFieldFeedback, MultiToolbarButtonSize.Large, 100023, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Lock)) addPageButtonEnumToToolbar(PageButtonsEnum.Lock, MultiToolbarButtonSize.Large, 100024, MultiToolbarGroup.Right);
            if (buttons.HasFlag(PageButtonsEnum.Print)) addPageButtonEnumToToolbar(PageButtonsEnum.Print, MultiToolbarButtonSize.Large, 100025, MultiToolbarGroup.Right);

        }

        /// <summary>
        /// Flag-path add. It skips any key already in the dictionary, so a button added earlier
        /// through AddToolbarButton under the same name stays unchanged.
        /// </summary>
        void addPageButtonEnumToToolbar(PageButtonsEnum buttons, MultiToolbarButtonSize size, int sort, MultiToolbarGroup group)
        {
            var txt = buttons.ToString();
            // Enum.GetName returns null for a value that is not a single named member; such a
            // value adds nothing, because of the null check below.
            var key = Enum.GetName(typeof(PageButtonsEnum), buttons);

            if (ToolbarButtons.ContainsKey(key))
                return;

            string locSecBindObjectAndAttribute;
            var locButton = getLocAttrForPageButton(buttons, _objektName, _modus, out locSecBindObjectAndAttribute);
            var visible = true;
            // Without a store entry, the button shows the enum name as its text and stays visible.
            // With an entry, a disabled one hides the button, because here Enabled is folded into
            // Visible.
            if (locButton != null)
            {
                txt = locButton.Text;
                visible = locButton.Visible && locButton.Enabled;
            }

            if (key != null)
            {
                // Command key and command value both come from the enum. The binding string is
                // kept whether or not edit mode is on.
                ToolbarButtons[key] = new KoToolbarButton(key)
                {
                    CommandKey = buttons,
                    CommandValue = key,
                    Size = size,
                    Group = group,
                    Text = txt,
                    Visible = visible,
                    Behaviour = MultiToolbarButtonBehaviour.Command,
                    Sort = sort,
                    LocSecBindObjectAndAttribute = locSecBindObjectAndAttribute
                };
            }
        }

        /// <summary>
        /// Maps each page button to the candidate attribute names it passes to the store, in the
        /// order listed. The out parameter ends with the binding string from the last lookup that
        /// writes it.
        /// </summary>
        public IBusinessLayerBase.ILocAttribute getLocAttrForPageButton(PageButtonsEnum buttons, string objektName, string modus, out string locSecBindObjectAndAttribute)
        {
            IBusinessLayerBase.ILocAttribute retButton = null;
            locSecBindObjectAndAttribute = null;
            try
            {
                // Values without a case leave retButton null, so the caller keeps its defaults.
                switch (buttons)
                {
                    // OK and Uebernehmen make a second lookup for a web-specific text, which
                    // replaces the first text when present. That second call also overwrites
                    // locSecBindObjectAndAttribute.
                    case PageButtonsEnum.OK:
                        retButton = tryGetLocAttribute(new[] { "OK", "btnPage.OK" }, objektName, modus, out locSecBindObjectAndAttribute);
                        var btnPageOKWeb = tryGetLocAttribute(new[] { "btnPage.OKWeb" }, objektName, modus, out locSecBindObjectAndAttribute);
                        if (btnPageOKWeb is not null && btnPageOKWeb.Text is not null)
                        {
                            retButton.Text = btnPageOKWeb.Text;
                        }
                        break;
                    case PageButtonsEnum.Abbrechen:
                        // This project setting only changes which candidate name is tried first.
                        if (IBusinessLayerBase.WebApplicationSettings.WebProject == "MSC")
                        {
                            retButton = tryGetLocAttribute(new[] { "btnPage.Abbrechen", "Cancel", "Abbrechen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        }
                        else
                        {
                            retButton = tryGetLocAttribute(new[] { "Cancel", "btnPage.Abbrechen", "Abbrechen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        }

                        break;
                    case PageButtonsEnum.Uebernehmen:
                        retButton = tryGetLocAttribute(new[] { "Apply", "Uebernehmen", "btnPage.Uebernehmen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        var btnPageApply = tryGetLocAttribute(new[] { "btnPage.UebernehmenWeb" }, objektName, modus, out locSecBindObjectAndAttribute);
                        if (btnPageApply is not null && btnPageApply.Text is not null)
                        {
                            retButton.Text = btnPageApply.Text;
                        }

                        break;
                    case PageButtonsEnum.Loeschen:
                        retButton = tryGetLocAttribute(new[] { "Del", "Loeschen", "btnPage.Loeschen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Neu:
                        retButton = tryGetLocAttribute(new[] { "Neu", "btnPage.Neu" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Speichern:
                        retButton = tryGetLocAttribute(new[] { "btnPage.Speichern", "Apply" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.NeuSpeichern:
                        retButton = tryGetLocAttribute(new[] { "Neu Speichern", "btnPage.Neu Speichern" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Search:
                        retButton = tryGetLocAttribute(new[] { "Search" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Print:
                        retButton = tryGetLocAttribute(new[] { "T.Print" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Excel:
                        retButton = tryGetLocAttribute(new[] { "T.Excel" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    // Storno falls back to the delete names. Its confirmation text is looked up
                    // separately, discarding the binding string. When found, the text is
                    // JavaScript-encoded and registered as a client script that assigns the Storno
                    // question, so quotes in the text cannot end the string literal.
                    case PageButtonsEnum.Storno:
                        retButton = tryGetLocAttribute(new[] { "Storno", "Del", "Loeschen", "btnPage.Loeschen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        var s = tryGetLocAttribute(new[] { "txtStorno", "btnPage.txtStorno" }, objektName, modus, out _);
                        if (s is null || s.Text is null)
                        {
                            break;
                        }

                        var script = $"Midetec.Toolbar.questionStorno ='{HttpUtility.JavaScriptStringEncode(s.Text)}';";
                        PageScriptStorage.registerScript(script);
                        break;
                    case PageButtonsEnum.Lock:
                        retButton = tryGetLocAttribute(new[] { "T.Lock", "btnPage.Lock" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Zurueck:

                        retButton = tryGetLocAttribute(new[] { "btnPage.Zurueck", "T.Zurueck" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;

                    case PageButtonsEnum.Vor:
                        retButton = tryGetLocAttribute(new[] { "btnPage.Vor", "T.Vor" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;

                    case PageButtonsEnum.Edit:
                        retButton = tryGetLocAttribute(new[] { "T.Edit", "btnPage.Edit" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;

                    case PageButtonsEnum.Fertigstellen:
                        retButton = tryGetLocAttribute(new[] { "T.Fertigstellen", "btnPage.Fertigstellen" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.UndoFilter:
                        retButton = tryGetLocAttribute(new[] { "T.UndoFilter" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.Feedback:
                        retButton = tryGetLocAttribute(new[] { "T.Feedback" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                    case PageButtonsEnum.CustomFieldFeedback:
                        retButton = tryGetLocAttribute(new[] { "T.CustomFieldFeedback" }, objektName, modus, out locSecBindObjectAndAttribute);
                        break;
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause (no logging needed for locsecbind-Tooltip/Alternative)
            catch (Exception)
            {
            }

            // Any exception during a lookup is swallowed, and whatever retButton held at that
            // point is returned, possibly null.
            return retButton;
        }

        /// <summary>
        /// Single route to the localization store; the current edit-mode flag goes along with every
        /// lookup.
        /// </summary>
        private IBusinessLayerBase.ILocAttribute tryGetLocAttribute(string[] attributesToTry, string objektName, string modus, out string locSecBindObjectAndAttribute)
        {
            return IBusinessLayerBase.LocObjectStoreProvider.TryGetLocAttribute(attributesToTry, objektName, modus, out locSecBindObjectAndAttribute, isEditMode);
        }

        /// <summary>
        /// Localizes a button added through AddToolbarButton. A null object name skips localization
        /// entirely, so the caller's values stand.
        /// </summary>
        private void locSecBindToolbarButton(string objectName, string modus, KoToolbarButton button)
        {
            if (objectName == null) return;
            // An exception partway through leaves any fields already set in place and is otherwise
            // ignored.
            try
            {
                string locSecObject;
                // Tries the T.-prefixed key before the bare key: for key Prev, that means T.Prev,
                // then Prev.
                var locButton = tryGetLocAttribute(new[] { "T." + button.Key, button.Key }, objectName, modus, out locSecObject);

                // Unlike the flag path, this stores the binding string only in edit mode.
                if (isEditMode)
                    button.LocSecBindObjectAndAttribute = locSecObject;
                if (locButton == null) return;
                button.Text = locButton.Text;
                // Help comes from Hilfe, falling back to ToolTip when Hilfe is null or empty.
                button.HelpText = string.IsNullOrEmpty(locButton.Hilfe) ? locButton.ToolTip : locButton.Hilfe;
                // Combined with AND: the store can hide or disable a button, but it cannot show or
                // enable one that the caller turned off.
                button.Visible = button.Visible && locButton.Visible;
                button.Enabled = button.Enabled && locButton.Enabled;
            }
            // ReSharper disable once EmptyGeneralCatchClause (no logging needed for locsecbind-Tooltip/Alternative)
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes only static markup. The button data reaches the browser through the registered
        /// script, not through the HTML.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // A hidden control writes nothing and registers no script.
            if (!Visible) return;
            // A CssClass containing ToolbarNoRender replaces the toolbar with an empty div of
            // class emptyToolbar and skips the button script.
            if (CssClass.Contains("ToolbarNoRender"))
            {
                writer.WriteBeginTag("div");
                writer.WriteAttribute("class", "emptyToolbar");
                writer.Write(">");
                writer.WriteEndTag("div");
                return;
            }

            // With ID T, the template id is Tbdtmplt. The ul's Knockout template binding names
            // this template and repeats it for each entry of toolbaritems.
            var tmpltName = ID + "bdtmplt";

            writer.WriteBeginTag("div");
            writer.WriteAttribute("id", ID);
            writer.WriteAttribute("class", "multitoolbar");
            writer.Write(">");

            writer.WriteBeginTag("ul");

            writer.WriteAttribute("data-bind", $"template: {{ name: '{tmpltName}', foreach: toolbaritems }}, ");
            writer.Write(">");
            writer.WriteEndTag("ul");

            writer.WriteEndTag("div");

            writer.WriteBeginTag("script");

            writer.WriteAttribute("type", "text/html");
            writer.WriteAttribute("id", tmpltName);
            writer.Write(">");

            // Knockout resolves enabled, visible, css, help, key and text against each toolbar
            // item when it applies the template.
            writer.WriteBeginTag("li");

            // Edit mode adds a data-editmodeobjekt attribute bound to lsbattr. The extra entries
            // are appended inside the attr object literal, before its closing brace.
            var editmodeobjekt = isEditMode ? ", 'data-editmodeobjekt' : lsbattr" : "";
            if (isTestMode)
            {
                editmodeobjekt += ", 'id' : key"; //nur in testmode den Key als id attribut rendern => e2e testing
            }
            writer.WriteAttribute("data-bind", "enable : enabled, visible : visible, css: css ,attr: {'title' : help, 'data-key' : key" + editmodeobjekt + " }");
            writer.Write(">");

            writer.WriteBeginTag("span");

            // The span is hidden when text is empty, so buttons created with empty text, such as
            // Prev and Next, show no span.
            writer.WriteAttribute("data-bind", "visible: text, text: text");
            writer.Write(">");

            writer.WriteEndTag("span");


            writer.WriteEndTag("li");

            writer.WriteEndTag("script");

            var jsdata = new StringBuilder(); //json.net
            var serializer = new JsonSerializer()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                StringEscapeHandling = StringEscapeHandling.EscapeHtml
            };

            // Produces a var named after ClientID followed by _Buttons and holding the JSON array,
            // then the toolbar init call; both are registered as one resource data script.
            jsdata.AppendFormat("var {0}_Buttons = ", ClientID);
            var lst = new List<KoToolbarButton>(ToolbarButtons.Values.Where(b => b.Visible || b.AllowUiSetVisible)); //nur sichtbare Buttons oder Buttons, die später per JavaScript sichtbar gemacht werden dürfen
            // Sorted with the button type's own comparison, which sets the order on the client.
            lst.Sort();
            using (var sw = new StringWriter(jsdata))
            {
                using (var writerr = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writerr, lst);
                }
            }
            jsdata.AppendLine(";");

            // The init call uses the control's ClientID and the array variable declared above, so
            // the two names agree by construction.
            jsdata.AppendFormat("new Midetec.Toolbar('{0}').init({0}_Buttons);", ClientID);

            PageScriptStorage.registerRessourceDataScript(jsdata.ToString());
        }

        /// <summary>
        /// Serializes every button, hidden ones included, as a bare JSON array with no variable or
        /// init call, writing dates in the \/Date(...)\/ form. Render, by contrast, drops hidden
        /// buttons that are not allowed to be shown later.
        /// </summary>
        public string GetJsonRefreshSourceString()
        {
            StringBuilder jsdata = new(); //json.net
            var serializer = new JsonSerializer()
            {
                DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
                StringEscapeHandling = StringEscapeHandling.EscapeHtml,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };

            var lst = new List<KoToolbarButton>(ToolbarButtons.Values);
            lst.Sort();
            using (var sw = new StringWriter(jsdata))
            {
                using (var writerr = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writerr, lst);
                }
            }

            return jsdata.ToString();
        }


        /// <summary>
        /// Object name and mode for the flag path; both stay null until SetToolbarPageButtons runs.
        /// </summary>
        private string _objektName;
        private string _modus;

        /// <summary>
        /// Read once from the hosting page, or from the current handler when the control has no
        /// Page yet, then cached for the control's lifetime. A handler that is not IVController_All
        /// counts as not in edit mode.
        /// </summary>
        bool? _isEditMode;
        bool isEditMode
        {
            get
            {
                if (_isEditMode == null)
                {
                    var handler = Page != null ? Page as IVController_All : HttpContext.Current.Handler as IVController_All;
                    _isEditMode = handler is not null && handler.IsEditMode;
                }
                return _isEditMode.Value;
            }
        }

        /// <summary>
        /// Same lazy lookup and caching as the edit-mode flag, applied to test mode.
        /// </summary>
        bool? _isTestMode;
        bool isTestMode
        {
            get
            {
                if (_isTestMode == null)
                {
                    var handler = Page != null ? Page as IVController_All : HttpContext.Current.Handler as IVController_All;
                    _isTestMode = handler is not null && handler.IsTestMode;
                }
                return _isTestMode.Value;
            }
        }
    }
}
