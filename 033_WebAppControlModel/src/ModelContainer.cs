namespace WebApp.ControlModel
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Web.UI;
	using WebApp.ControlModel.Interfaces;
	using IBusinessLayerBase;

	/// <summary>
	/// Ein Container der auch Werte nicht Databinded.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Der Container ist hauptsächlich zur Zusammenfassung von Einzelsteuerelementen auf der grafischen
	/// Oberfläche und zur Validierung gedacht. In der Regel wird man diesen Container auf der Oberfläche
	/// beim Design zusammenstellen.
	/// </para>
	/// </remarks>
	public class ModelContainer : ControlModelBase
	{
		/// <summary>
		/// initiates the <see cref="ModelContainer"/> class
		/// </summary>
		public ModelContainer() => All = new List<IWebAppControlModelNode>();

		/// <summary>
		/// Returns all containted ControlModelBase-derived models
		/// </summary>
		public List<IWebAppControlModelNode> All { get; private set; }

		/// <summary>
		/// returns all controls of the control composition
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public List<IWebAppControlModelNode> FetchControlModels(Control control)
		{
			// A container that is itself a view gets its model and validator linked to it before
			// its children are collected.
			var cont = control as IWebAppControlModelView;
			if (cont != null)
			{
				cont.Model.WebControl = cont;
				cont.Validator.WebControl = cont;
			}
			var result = new List<IWebAppControlModelNode>(((IWebAppControlModelNode)this).CheckModelViewComposition(control, this));
			// All is replaced by this result, not merged with it, so earlier members drop out.
			All = result;
			return result;
		}

		/// <summary>
		/// Sets the TrackDirty-flag for all (recursive) containted and connected controlModelBase derived classes
		/// </summary>
		public void SetTrackDirtyForAll(TrackDirtyEnum trackDirty = TrackDirtyEnum.IfDataObjectIsSet, bool forceSet = false)
		{
			// The container keeps its own setting unless it was NotSet or forceSet is given.
			if ((TrackDirty == TrackDirtyEnum.NotSet) | forceSet) TrackDirty = trackDirty;
			// Children set to DoNotTrack keep that setting even when forceSet is true.
			for (int i = 0; i < All.Count; i++)
				if (All[i].TrackDirty != TrackDirtyEnum.DoNotTrack)
					All[i].TrackDirty = trackDirty;
		}

		public void SetReadOnlyForAll(Control c, bool readOnly = true)
		{
			// The composition is walked again here, so All is not used and not updated.
			foreach (var comp in ((IWebAppControlModelNode)this).CheckModelViewComposition(c, this))
			{
				comp.WebControl.ReadOnly = readOnly;
			}
		}

		/// <summary>
		/// Verarbeitung des Postbacks.
		/// </summary>
		/// <param name="daten">Dataset in das die vom Postback neu übermittelten Werte übernommen werden sollen.</param>
		protected override void doProcessPostback(DataSet daten)
		{
		}

		/// <summary>
		/// Verarbeitung der Werte zur Verwendung auf der grafischen Oberfläche.
		/// </summary>
		/// <param name="dsDaten">Dataset aus dem die Werte zur Anzeige gewonnen werden sollen.</param>
		protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
		}
	} // end of class
} // end of namespace
