/*
 * Holds one row of the UniformResourceLocator table for the attribute-based mapper: the Table and
 * Column attributes sit on the private fields, and each public property reads or writes its field
 * directly.
 */
using System;
using ValnoVio.eCLib.BasicMapper;

namespace Midetec.eCLib
{
    [Table("UniformResourceLocator")]
    public class UnifiedResourceLocator
    {
        /// <summary>
        /// The IdColumn attribute marks this Guid as the row key; it stays Guid.Empty until a value
        /// is assigned.
        /// </summary>
        [IdColumn("PK_UniformResourceLocator")]
        private Guid pk_UniformResourceLocator;
        [Column("Name")]
        private string name;
        [Column("UniformResourceLocator")]
        private string uniformResourceLocator;
        /// <summary>
        /// Stored as an int column that defaults to 0 when never assigned.
        /// </summary>
        [Column("FK_UniformResourceLocatorArt")]
        private int fk_UniformResourceLocatorArt;
        [Column("Https")]
        private bool https;

        public Guid PK_UniformResourceLocator
        {
            get { return pk_UniformResourceLocator; }
            set { pk_UniformResourceLocator = value; }
        }
        /// <summary>
        /// No property checks its value, so null or empty strings are stored as given.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string UniformResourceLocator
        {
          
            get { return uniformResourceLocator; }
            set { uniformResourceLocator = value; }
        }
        public int FK_UniformResourceLocatorArt
        {
            get { return fk_UniformResourceLocatorArt; }
            set { fk_UniformResourceLocatorArt = value; }
        }
        public bool Https
        {
            get { return https; }
            set { https = value; }
        }
    }
}
