/*
 * Emits MSIL into the given ILGenerator for one of three generated methods, chosen in the
 * constructor by CodeGeneratorEnum: metadata loading, data loading, or a transactional update.
 * Each path emits a start, walks the Statement tree depth-first through Sequence nodes emitting
 * code for the node types that path handles, and emits an end, so the order start, statement, end
 * must be kept. The LocalBuilder fields are the state shared between these steps: locals set up
 * through CodeGeneratorHelper in one step are used again by later steps, such as the data set
 * filled per node and merged at the end.
 */
using System;
using System.Reflection.Emit;
using System.Collections.Generic;
using BusinessLayerBase;

namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    public class CodeGenerator
    {
        /// <summary>
        /// All emission happens inside the constructor, and the instance holds nothing needed
        /// afterwards. An enum value that matches none of the three branches emits no code, leaving
        /// the ILGenerator untouched.
        /// </summary>
        public CodeGenerator(ExtendedGeneric extendedGeneric, Statement statement, ILGenerator ILCodeGenerator, CodeGeneratorEnum codeGeneratorEnum)
        {
            this.ILCodeGenerator = ILCodeGenerator;
            this.extendedGeneric = extendedGeneric;

            if (codeGeneratorEnum == CodeGeneratorEnum.GetMetaDaten)
            {
                GenerateMetaDatenStart();
                GenerateMetaDatenStatement(statement);
                GenerateMetaDatenEnd();
            }
            else if (codeGeneratorEnum == CodeGeneratorEnum.GetDaten)
            {
                GenerateDatenStart();
                GenerateDatenStatement(statement);
                GenerateDatenEnd();
            }
            else if (codeGeneratorEnum == CodeGeneratorEnum.UpdateDaten)
            {
                GenerateUpdateStart();
                GenerateUpdateStatement(statement);
                GenerateUpdateEnd();
            }
        }

        # region Local Properties
        ILGenerator ILCodeGenerator;
        ExtendedGeneric extendedGeneric;
        Dictionary<string, LocalBuilder> symbolTable = new Dictionary<string, LocalBuilder>();
        /// <summary>
        /// Local for the data set built in GetDaten mode; each data object's table is added to it,
        /// and at the end it is merged into DsDaten.
        /// </summary>
        LocalBuilder ds;
        /// <summary>
        /// Local for the metadata data set in GetMetaDaten mode; each lookup and language object
        /// adds a table to it.
        /// </summary>
        LocalBuilder dsMeta;
        /// <summary>
        /// Reassigned for each GetDatenObject node, so it holds only the data access object of the
        /// node currently being emitted.
        /// </summary>
        LocalBuilder IDataAccessObjectInterface;
        /// <summary>
        /// Likewise reassigned per data object; a new DataTable is created into it for each node
        /// before GetDaten fills it.
        /// </summary>
        LocalBuilder dataTable;
        // for update statement
        LocalBuilder IDataAccessObjectInterfaceUpdate;


        #endregion

        #region Generate MSIL
        #region MetaDaten

        private void GenerateMetaDatenStart()
        {
            CodeGeneratorHelper.LoadThisPointer(ILCodeGenerator);

            CodeGeneratorHelper.CreateInstanceDsMeta(ILCodeGenerator, typeof(System.Data.DataSet), ref dsMeta);
        }

        private void GenerateMetaDatenEnd()
        {
            CodeGeneratorHelper.ReturnCode(ILCodeGenerator);
        }
        #endregion

        #region Daten
        private void GenerateDatenStart()
        {
            CodeGeneratorHelper.LoadThisPointer(ILCodeGenerator);

            CodeGeneratorHelper.CreateInstance(ILCodeGenerator, typeof(System.Data.DataSet), ref ds);
        }

        private void GenerateDatenEnd()
        {
            // Clearing DsDaten before the merge means that after the call DsDaten holds only the
            // tables built in this run, not tables left over from earlier calls.
            CodeGeneratorHelper.AssignVariableCallMethode(ILCodeGenerator, extendedGeneric, typeof(System.Data.DataSet), "DsDaten", "Clear");
            CodeGeneratorHelper.AssignVariableCallMethodeWithParameters(ILCodeGenerator, extendedGeneric, typeof(System.Data.DataSet), "DsDaten", "Merge", ref ds);

            CodeGeneratorHelper.ReturnCode(ILCodeGenerator);
        }
        #endregion

        #region Update
        private void GenerateUpdateStart()
        {
            // The try block opens before BeginnTran, so a failure while starting the transaction
            // also reaches the catch below, which runs RollBackTran and rethrows.
            ILCodeGenerator.BeginExceptionBlock();

            CodeGeneratorHelper.UpdateCallMethode(ILCodeGenerator, typeof(BusinessBaseObject), "BeginnTran");
        }

        private void GenerateUpdateEnd()
        {
            // CommitTran sits at the end of the try block, after every emitted update statement,
            // so it runs only if all of them complete without throwing.
            CodeGeneratorHelper.UpdateCallMethode(ILCodeGenerator, typeof(BusinessBaseObject), "CommitTran");

            // Any exception is caught and rolled back, and then it is rethrown to the caller.
            ILCodeGenerator.BeginCatchBlock(typeof(System.Exception));

            CodeGeneratorHelper.UpdateCallMethode(ILCodeGenerator, typeof(BusinessBaseObject), "RollBackTran");
            ILCodeGenerator.Emit(OpCodes.Rethrow);

            ILCodeGenerator.EndExceptionBlock();
            // Only the successful path reaches here and returns null, since a failure is rethrown.
            CodeGeneratorHelper.LoadNullValue(ILCodeGenerator);
            CodeGeneratorHelper.ReturnCode(ILCodeGenerator);
        }
        #endregion

        #region MetaDaten / Daten / Update Statement
        #region MetaDaten Statement
        private void GenerateMetaDatenStatement(Statement statement)
        {
            // These are separate ifs rather than else-if; a Sequence visits its first child and
            // then its second, so tables are added in source order. Node types this mode does not
            // handle produce no code and raise no error.
            if (statement is Sequence)
            {
                Sequence sequence = (Sequence)statement;
                GenerateMetaDatenStatement(sequence.FirstStatement);
                GenerateMetaDatenStatement(sequence.SecondStatement);
            }

            if (statement is HilfsDatenObject)
            {
                HilfsDatenObject getHilfsDatenObject = (HilfsDatenObject)statement;
                GenerateHilfsDatenObject(getHilfsDatenObject);
            }

            if (statement is LanguageDatenObject)
            {
                LanguageDatenObject getLanguageDatenObject = (LanguageDatenObject)statement;
                GenerateLanguageObject(getLanguageDatenObject);
            }

        }

        #endregion

        #region Daten Statement
        private void GenerateDatenStatement(Statement statement)
        {
            // Same depth-first walk as the metadata path; here only data objects and relations are
            // acted on.
            if (statement is Sequence)
            {
                Sequence sequence = (Sequence)statement;
                GenerateDatenStatement(sequence.FirstStatement);
                GenerateDatenStatement(sequence.SecondStatement);
            }

            if (statement is GetDatenObject)
            {
                GetDatenObject getDatenObject = (GetDatenObject)statement;
                GenerateDataObject(getDatenObject);

            }

            if (statement is Relation)
            {
                Relation relation = (Relation)statement;
                GenerateRelation(relation);
            }
        }

        private void GenerateRelation(Relation relation)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region Update Statement
        private void GenerateUpdateStatement(Statement statement)
        {
            // Only Sequence and UpdateDatenObject nodes produce code here, so the update calls
            // come out in source order inside the try block opened by GenerateUpdateStart.
            if (statement is Sequence)
            {
                Sequence sequence = (Sequence)statement;
                GenerateUpdateStatement(sequence.FirstStatement);
                GenerateUpdateStatement(sequence.SecondStatement);
            }

            if (statement is UpdateDatenObject)
            {
                UpdateDatenObject updateDatenObject = (UpdateDatenObject)statement;
                GenerateUpdateDatenObject(updateDatenObject);
            }
        }
        #endregion

        private void GenerateLanguageObject(LanguageDatenObject getLanguageDatenObject)
        {
            // Emits Tables.Add on dsMeta, using GetLanguage with this object's name as the source
            // of the table.
            CodeGeneratorHelper.AssignVariableCallMethodeWithParameters(ILCodeGenerator, extendedGeneric, "Tables", "Add", ref dsMeta, "GetLanguage", getLanguageDatenObject.ObjectName);
        }

        private void GenerateHilfsDatenObject(HilfsDatenObject getHilfsDatenObject)
        {
            // A missing HasNullObject is passed as false; only when it is present does its
            // HasNullValue decide the flag given to GetHilfsDaten.
            CodeGeneratorHelper.AssignVariableCallMethodeWithParameters(ILCodeGenerator, extendedGeneric, "Tables", "Add", ref dsMeta, "GetHilfsDaten", getHilfsDatenObject.ObjectName, getHilfsDatenObject.HasNullObject != null ? getHilfsDatenObject.HasNullObject.HasNullValue : false);
        }

        private void GenerateDataObject(GetDatenObject getDatenObject)
        {
            // Get IDataAccessObjekt {IDataAccessObject dao = getDataAccessObjekt("DatenObject")}
            CodeGeneratorHelper.CreateLocalInstanceCallMethode(ILCodeGenerator, typeof(IDataAccessLayerBase.IDataAccessObject), ref IDataAccessObjectInterface, typeof(ECertBaseObject), "getDataAccessObject", getDatenObject.ObjectName);

            // Set ExecutionDirectionType {dao.ExecutionDirectionType = ExecutionDirectionType.Load}
            CodeGeneratorHelper.CreateLocalInstanceCallMethode(ILCodeGenerator, typeof(IDataAccessLayerBase.IDataAccessObject), ref IDataAccessObjectInterface, 4);

            // Before calling the GetDaten method, the DataTable should be created
            CodeGeneratorHelper.CreateInstance(ILCodeGenerator, typeof(System.Data.DataTable), ref dataTable);

            // Aufruf der Methode {x = GetDaten(dao,table)}
            CodeGeneratorHelper.AssignVariableCallMethodeWithParameters(ILCodeGenerator, extendedGeneric, "GetDaten", ref IDataAccessObjectInterface, ref dataTable);
            
            // Set ExecutionDirectionType {dao.ExecutionDirectionType = ExecutionDirectionType.Select}
            CodeGeneratorHelper.CreateLocalInstanceCallMethode(ILCodeGenerator, typeof(IDataAccessLayerBase.IDataAccessObject), ref IDataAccessObjectInterface, 1);

            // Einfuegen in das Dataset {ds.Tables.Add(table, "Tablename")}
            CodeGeneratorHelper.AssignVariableCallMethodeWithParameters(ILCodeGenerator, extendedGeneric, "Tables", "Add", ref ds, ref dataTable);
        }

        private void GenerateUpdateDatenObject(UpdateDatenObject updateDatenObject)
        {
            // Get IDataAccessObjekt {IDataAccessObject dao = getDataAccessObjekt("DatenObject")}
            CodeGeneratorHelper.UpdateCallgetDataAccessObjectMethode(ILCodeGenerator, typeof(IDataAccessLayerBase.IDataAccessObject), ref IDataAccessObjectInterfaceUpdate, typeof(ECertBaseObject), "getDataAccessObject", updateDatenObject.ObjectName);

            // A given table name decides which table Update uses. For example, an object with no
            // table name passes its own object name to Update instead.
            if (updateDatenObject.TableName != null)
            {
                CodeGeneratorHelper.UpdateCallUpdateMethode(ILCodeGenerator, typeof(ExtendedGeneric), ref IDataAccessObjectInterfaceUpdate, typeof(IDataAccessLayerBase.IDataAccessObject), "Update", updateDatenObject.TableName.TableName);
            }
            else
            {
                CodeGeneratorHelper.UpdateCallUpdateMethode(ILCodeGenerator, typeof(ExtendedGeneric), ref IDataAccessObjectInterfaceUpdate, typeof(IDataAccessLayerBase.IDataAccessObject), "Update", updateDatenObject.ObjectName);
            }

        }
        #endregion

        #endregion
    }
}
