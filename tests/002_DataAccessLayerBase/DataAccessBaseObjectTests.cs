/*
 * Tests the base DAO layer without a database server. DAOs made by the factory keep their
 * connection string and fail with SqlException once they try to connect. A small DAO subclass
 * shows how a stored procedure name is built and how its parameters are filled, partly from
 * session properties and partly from the arguments in order.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using DataAccessLayerBase.Authentication;
using Xunit;

namespace Tests.DataAccessLayerBaseTests
{
    public class DataAccessBaseObjectTests
    {
        // DefaultDBConnection in the tests' App.config: 127.0.0.1, where no SQL Server listens.
        static readonly string conn = ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ConnectionString;

        [Fact]
        public void DaoFromTheFactoryFailsOnOpeningItsConnection()
        {
            // The type is named by an assembly-qualified string. One name has a space after the
            // comma and one has none, and both resolve.
            var validTicket = DAOBaseFactory.Instance.CreateInstance(conn, "DataAccessLayerBase.Authentication.ValidTicket, DataAccessLayerBase");
            // As 001's Ticket.cleanUp calls it: one loose string binds to GetDaten(string) and is the timeout.
            var cleanUp = DAOBaseFactory.Instance.CreateInstance(conn, "DataAccessLayerBase.Authentication.CleanUpTicket,DataAccessLayerBase");

            Assert.IsType<ValidTicket>(validTicket);
            Assert.Equal(conn, validTicket.ConnectionString);
            // Neither call fails on its arguments. The SqlException comes from connecting to the
            // address where no server listens.
            Assert.Throws<SqlException>(() => validTicket.GetDaten(Guid.NewGuid().ToString(), "127.0.0.1"));
            Assert.Throws<SqlException>(() => cleanUp.GetDaten("20"));
        }

        /// <summary>The generic DAO's way: procedure "{ns}_{type}@Sel", parameters as the server derives them.</summary>
        class ZertifikatDao : DataAccessBaseObject
        {
            /// <summary>
            /// With "Zertifikat" and "eCert", BuildSpName("Sel") gives "eCert_Zertifikat@Sel": the
            /// second argument comes first, then an underscore, the first argument, "@" and the
            /// suffix.
            /// </summary>
            public ZertifikatDao() : base("Zertifikat", "eCert", conn) { }

            public SqlCommand SelectCommand(params string[] args)
            {
                var cmd = new SqlCommand(BuildSpName("Sel")) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add("@Sprache", SqlDbType.NVarChar, 5);
                cmd.Parameters.Add("@Status", SqlDbType.Int);
                cmd.Parameters.Add("@PK_User", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@FK_Client", SqlDbType.Int);
                cmd.Parameters.Add("@Von", SqlDbType.DateTime);
                cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 50);
                // The return value parameter is left null. @Sprache, @PK_User and @FK_Client take
                // the DAO's session properties. The rest take the arguments in order: "5" goes to
                // @Status as the int 5, "2020-05-01" goes to @Von as a DateTime, and @Name, which
                // has no argument left, gets DBNull.
                CheckCommandParameters(cmd, args, false);
                return cmd;
            }
        }

        [Fact]
        public void SpecialParametersComeFromTheSessionAndTheRestTakeTheArgumentsInOrder()
        {
            var user = Guid.NewGuid();
            var cmd = new ZertifikatDao { Sprache = "de", PK_User = user.ToString(), FK_Client = 7 }.SelectCommand("5", "2020-05-01");

            Assert.Equal("eCert_Zertifikat@Sel", cmd.CommandText);
            Assert.Null(cmd.Parameters["@RETURN_VALUE"].Value);
            Assert.Equal("de", cmd.Parameters["@Sprache"].Value);
            Assert.Equal(5, cmd.Parameters["@Status"].Value);
            // The string PK_User is turned into a Guid because the parameter is a
            // UniqueIdentifier.
            Assert.Equal(user, cmd.Parameters["@PK_User"].Value);
            Assert.Equal(7, cmd.Parameters["@FK_Client"].Value);
            Assert.Equal(new DateTime(2020, 5, 1), cmd.Parameters["@Von"].Value);
            Assert.Equal(DBNull.Value, cmd.Parameters["@Name"].Value);
        }
    }
}
