/*
 * Holds a set of custom fields together with its languages, default results and the result set
 * currently being edited. CreateResultSet and SetResultSet install that current result set. Once
 * one exists, CreateField also adds a result for each new field, seeded from DefaultResults when a
 * default for the field ID exists. SetResultSetAsDefault copies the current set reference into
 * DefaultResults, so it stores null until a result set has been installed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
	[DataContract( Name = "FieldSet" ), XmlSerializerFormat]
	[XmlRoot( "FieldSet" )]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomFieldSet> ) )]
	public class CustomFieldSet : ICustomFieldObject, ILocalizablePropertyProvider
	{
		#region Static Properties

        /// <summary>
        /// Shared placeholder built once by the static constructor, with IDCustomFields set to
        /// Guid.Empty.
        /// </summary>
        [IgnoreDataMember]
        public static CustomFieldSet Empty { get; private set; }

		static CustomFieldSet()
		{
			Empty = new CustomFieldSet { IDCustomFields = Guid.Empty };
		}

		#endregion


		#region Constructors

		public CustomFieldSet()
		{
			Fields = new List<CustomField>();
			Languages = new List<CustomFieldLanguage>();
		}

		#endregion


		#region Properties

        [DataMember( Name = "defaults" )]
		[Browsable( false )]
		public CustomFieldResultSet DefaultResults { get; set; }

		[IgnoreDataMember]
		[Browsable( false )]
		public Guid IDCustomFields { get; set; }

        [DataMember( Name = "name" ), XmlAttribute( AttributeName = "name", DataType = "string" )]
		public string Name { get; set; }

		[DataMember( Name = "fields" )]
		[Browsable( false )]
		public List<CustomField> Fields { get; set; }

        [Editor( typeof( System.ComponentModel.Design.MultilineStringEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
		[DataMember( Name = "description" ), XmlAttribute( AttributeName = "description", DataType = "string" )]
		public string Description { get; set; }

		[DataMember( Name = "languages" )]
		[Browsable( false )]
		public List<CustomFieldLanguage> Languages { get; set; }

		#endregion


		#region Methods

		/// <summary>
		/// The language name is matched case-insensitively, and nothing happens unless the set
		/// knows the language. If it does, the language is stripped from every field label before
		/// the first matching entry is removed from Languages.
		/// </summary>
		public void RemoveLanguage( string language )
		{
			var extra = ( from l in this.Languages where string.Compare( l.Name, language, true ) == 0 select l ).FirstOrDefault();
			if ( extra != null )
            {
				// remove for all labels
                foreach ( var field in this.Fields )
                {
					field.Label.RemoveLanguage( language );
				}

				// remove the language from fieldset
				this.Languages.Remove( extra );
			}
		}

		public T CreateField<T>() where T : CustomField
		{
			return (T)CreateField( typeof( T ) );
		}

		public CustomField CreateField( Type fieldType, string namePreset = null )
		{
            // The field is created by reflection from the type's assembly, so the type needs a
            // public parameterless constructor. Each field gets a fresh ID and a link back to this
            // set.
            var field = (CustomField)fieldType.Assembly.CreateInstance( fieldType.FullName );
			field.IDCustomField = GuidEx.NewCombGuid();
			field.FieldSet = this;

            if ( this._resultSet != null )
            {
				// add the result
				this._resultSet.Results.Add( field.CreateResult( this._resultSet, this.DefaultResults?.Find( field.IDCustomField ) ) );
			}

            int tmp = 0;
            string name;
            // An increasing counter is appended to the preset or type name until no existing field
            // name matches case-insensitively. With fields Text1 and text2 and the preset "Text",
            // tmp 1 and 2 collide, so the name is Text3.
            do
            {
				name = ( namePreset == null ? fieldType.Name : namePreset ) + ++tmp;
			}
			while ( ( from f in this.Fields where string.Compare( f.Name, name, true ) == 0 select f ).Any() );
			field.Name = name;
			
			this.Fields.Add( field );

			return field;
		}

		public virtual Dictionary<string, LocalizableProperty> GetLocalizableProperties()
		{
			// by default, no properties (dynamic)
			return new Dictionary<string, LocalizableProperty>();
		}

		/// <summary>
		/// Adds one result per field in Fields order, each seeded from its default, and the new set
		/// becomes current. Passing Guid.Empty keeps the ID the new set was constructed with.
		/// </summary>
		public CustomFieldResultSet CreateResultSet( Guid idResultSet )
		{
			var resultSet = new CustomFieldResultSet { IsCreatedNew = true, IDCustomFields = this.IDCustomFields };
			
			// override default guid by caller request
            if ( idResultSet != Guid.Empty )
            {
				resultSet.IDCustomFieldResultSet = idResultSet;
			}

			// add all results
            for ( int i = 0; i < this.Fields.Count; i++ )
            {
				resultSet.Results.Add( this.Fields[i].CreateResult( resultSet, this.DefaultResults?.Find( this.Fields[i].IDCustomField ) ) );
			}
			
            this._resultSet = resultSet;

			return resultSet;
		}

		/// <summary>
		/// A null argument is ignored and the current result set stays. Otherwise existing results
		/// are rebound to their fields and defaults, and fields without a result get a new one.
		/// Results whose field is not in Fields are left in place.
		/// </summary>
		public void SetResultSet( CustomFieldResultSet resultSet )
		{
            if ( resultSet != null )
            {
                if ( resultSet.IDCustomFields == Guid.Empty )
                {
                    resultSet.IDCustomFields = this.IDCustomFields;
                }

                for ( int i = 0; i < this.Fields.Count; i++ )
                {
                    var field = this.Fields[i];
                    var result = resultSet.Find( field.IDCustomField );

                    if ( result != null )
                    {
                        result.setCustomField( field, this.DefaultResults?.Find( field.IDCustomField ) );
                    }
                    else
                    {
                        // add a new result for new field
                        resultSet.Results.Add( field.CreateResult( resultSet, this.DefaultResults?.Find( field.IDCustomField ) ) );
                    }
                }

                this._resultSet = resultSet;
            }
		}

		/// <summary>
		/// Stores the current result set object itself, so later changes to it are also seen
		/// through DefaultResults.
		/// </summary>
		public void SetResultSetAsDefault()
		{
			this.DefaultResults = this._resultSet;
		}

		/// <summary>
		/// Get the current result set
		/// </summary>
		public CustomFieldResultSet GetResultSet()
		{
			return this._resultSet;
		}

		public CustomField FindField( Guid idField )
        {
            for ( int i = 0; i < this.Fields.Count; i++ )
            {
                if ( this.Fields[i].IDCustomField == idField )
                {
                    return this.Fields[i];
                }
            }

			return null;
		}

		public void Validate()
		{
			foreach ( CustomField field in this.Fields )
			{
				field.Validate();
			}
		}

		#endregion


		#region Fields

        [IgnoreDataMember]
		private CustomFieldResultSet _resultSet;

		#endregion
	}
}
