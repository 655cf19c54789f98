using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	/// <summary>
	/// A mutual baseclass for all DocumentCommands.
	/// </summary>
	public abstract class DocumentCommand
	{
		protected InspectionOrder inspectionOrder;
		protected Document document;

		/// <summary>
		/// I will be executed to deploy a command to the 
		/// Document-Object.
		/// </summary>
		public abstract void Execute();
	}

}
