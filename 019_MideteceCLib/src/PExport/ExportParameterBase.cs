using System;

namespace Midetec.eCLib.PExport
{

	/// <summary>
	/// ExportParameterBase
	/// </summary>
	public class ExportParameterBase
	{
		private System.Guid pk_parameter = Guid.Empty;
		private System.Guid pk_export = Guid.Empty;
		private System.Guid pk_exportuserzuparameter = Guid.Empty;
		private string name = string.Empty;
		private string wert = string.Empty;

		private IParameterTypBase parametertyp = null;

		public ExportParameterBase()
		{
		}

		/// <summary>
		/// Parametertyp
		/// </summary>
		public IParameterTypBase ParameterTyp
		{ 
			get 
			{ 
				// Resolved from datentypid on first read and then cached. Changing DatenTypID
				// afterwards does not refresh it unless null is assigned here first.
				if (parametertyp == null)
					parametertyp = ParameterTypeBase.GetExportParameterType(datentypid);
				return parametertyp;
			}
            set
            {
                // Assigning null makes the next read resolve the type again from the current
                // DatenTypID.
                parametertyp = value;
            }
		}

		/// <summary>
		/// Datentyp des Parameters
		///  ->Id kann über ParameterTypeBase mit der Methode bestimmt werden!
		/// </summary>
		protected int datentypid = 1;

		/// <summary>
		/// Datentyp-ParameterID
		/// </summary>
		public int DatenTypID
		{ 
			get { return datentypid; }
			// Changing this after ParameterTyp has been read leaves the cached type as it was.
			set { datentypid = value; }
		}

		/// <summary>
		/// Parameter PrimaryKey
		/// </summary>
		public System.Guid PK_Parameter
		{ 
			get { return pk_parameter; }
			set	{ pk_parameter = value;	}
		}

		/// <summary>
		/// Export PrimaryKey
		/// </summary>
		public System.Guid PK_Export
		{ 
			get	{ return pk_export; }
			set	{ pk_export = value; }
		}

        /// <summary>
        /// Exportuser PrimaryKey
        /// </summary>
        public System.Guid PK_ExportUserZuParameter
		{ 
			get { return pk_exportuserzuparameter; }
			set	{ pk_exportuserzuparameter = value;	}
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{ 
			get 
			{ 
				return name;
			}
			set
			{
				name = value;
			} 
		}

		/// <summary>
		/// Parameterwert
		/// </summary>
		public string Wert
		{ 
			get 
			{ 
				return wert;
			}
			set
			{
				wert = value;
			} 
		}
	}
}
