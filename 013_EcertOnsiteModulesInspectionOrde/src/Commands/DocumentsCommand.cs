using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	/// <summary>
	/// Base for commands that act on several documents at once, unlike DocumentCommand, which holds
	/// a single document.
	/// </summary>
	public abstract class DocumentsCommand
	{
		protected InspectionOrder inspectionOrder;
		protected Document[] documents;

		/// <summary>
		/// I will be executed to deploy a command to the 
		/// Document-Objects.
		/// </summary>
		public abstract void Execute();
	}

}
