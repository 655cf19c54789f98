/*
 * Imports SurveyMonkey survey answers into an inspection's checklist. GetDaten must run first,
 * because it creates the survey cache and the ImportSurveyMonkey and SurveyMonkeyQuestionMatch
 * tables. LoadSurveyData lists surveys as one row per collector. LoadChecklistData loads a
 * survey's details, builds the question-to-checklist match table and writes each matched
 * SurveyMonkey row id into the ChecklistPoint table. ImportSurvey then uses those ids to average
 * each checkpoint's answer weights, store the averages and log the survey as JSON. The public
 * async methods only move the private work onto the thread pool, and all steps share the cached
 * surveys and DsDaten tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using ValnoVio.eCInterfaces;
using SurveyMonkey;
using SurveyMonkey.Containers;
using SurveyMonkey.Enums;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace Midetec.eCLib.Schnittstelle
{
    public class ImportSurveyMonkey : eCDataLib, IDataLib
    {
        #region private vars
        /// <summary>
        /// Static, so the metadata DataSet is shared by all instances of this class.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Starting value of the token. loadApiData replaces it with the result of loading the
        /// SurveyMonkey.AccessToken setting, passing this value as the second argument.
        /// loadDetailData uses whatever value is held at that time.
        /// </summary>
        private String accessToken = "YOUR_SURVEYMONKEY_ACCESS_TOKEN";
        /// <summary>
        /// Cache of detailed surveys filled by loadDetailData. It is null until GetDaten runs, and
        /// importSurvey only finds surveys placed here.
        /// </summary>
        List<Survey> loadedSurvey;
        #endregion

        /// <summary>
        /// Table ImportSurveyMonkey
        /// </summary>
        public DataTable DtImportSurveyMonkey { get { return this.DsDaten.Tables["ImportSurveyMonkey"]; } }
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }


        #region constructor
        public ImportSurveyMonkey()
        {

        }
        #endregion

        #region public methodes

        /// <summary>
        /// Gives the class an empty metadata DataSet; no tables are added here.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = this.DsMeta;
        }

        public void GetDaten(params String[] param)
        {
        }

        /// <summary>
        /// Must precede the other calls: it resets the survey cache and adds the two tables that
        /// the loaders fill.
        /// </summary>
        public void GetDaten(){
            loadedSurvey = new List<Survey>();
            addDsTable("ImportSurveyMonkey");
            addDsTable("SurveyMonkeyQuestionMatch");
        }


        public void Update()
        {
        }

        /// <summary>
        /// Clears earlier list rows before fetching, so repeated calls do not accumulate rows.
        /// </summary>
        public async Task LoadSurveyData()
        {
            DtImportSurveyMonkey.Clear();

            await Task.Run(() =>
            {
                loadApiData();
            });
        }

        public async Task LoadSurveyDetail(long id)
        {
            await Task.Run(() =>
            {
                loadDetailData(id);
            });
        }

        /// <summary>
        /// Returns the matched inspection's key, or Guid.Empty when nothing was imported.
        /// </summary>
        public async Task<Guid> ImportSurvey(string inspectionNumber, long surveyId, long collectorId)
        {
            return await Task.Run(() =>
            {
                return importSurvey(inspectionNumber, surveyId, collectorId);
            });
        }

        /// <summary>
        /// Returns true only when the inspection exists and is not finished.
        /// </summary>
        public async Task<bool> LoadChecklistData(string inspectionNumber, long surveyId)
        {
           return await Task.Run(() =>
            {
                return getChecklistData(inspectionNumber, surveyId);
            });
        }

        public async Task UpdateKontrolleChecklisteNR(Guid FK_KonZertSammelauftrag)
        {
            await Task.Run(() =>
            {
                updateKontrolleChecklisteNR(FK_KonZertSammelauftrag);
            });
        }

        private void updateKontrolleChecklisteNR(Guid fK_KonZertSammelauftrag)
        {
            var parameterDict = new IDataAccessLayerBase.ProzedurParameterCollection
            {
                { "@FK_KonZertSammelauftrag",fK_KonZertSammelauftrag},               
                { "@FK_User", User }
            };

            base.ExecuteProcedurScalar("eCert_UpdateKontrolleChecklisteNR@Upd", parameterDict);
        }

        /// <summary>
        /// Works only on a survey already cached by LoadChecklistData or LoadSurveyDetail. An
        /// uncached id, or an inspection without an open record, returns Guid.Empty without writing
        /// anything. Scores are written before the JSON log entry.
        /// </summary>
        private Guid importSurvey(string inspectionNumber, long surveyId, long collectorId)
        {
            var survey = loadedSurvey.FirstOrDefault(s => s.Id.Value == surveyId);
            Guid fK_KonZertSammelauftrag = Guid.Empty;
            if (survey != null)
            {
                List<SurveyResult> wholeResults = new List<SurveyResult>();
                matchChecklist(inspectionNumber, survey, out fK_KonZertSammelauftrag, out wholeResults, collectorId); 
                if (fK_KonZertSammelauftrag!= Guid.Empty)
                {
                    updateChecklist(wholeResults);
                    var serializedSurvey = JsonConvert.SerializeObject(survey);
                    saveJson(fK_KonZertSammelauftrag, surveyId, inspectionNumber, serializedSurvey);
                }
            }

            return fK_KonZertSammelauftrag;
        }

        /// <summary>
        /// Finds the open, non-deleted inspection record for the number, then turns answers from
        /// the given collector into point lists per checklist item. The matching relies on the
        /// AnswerID values that getChecklistData wrote into the ChecklistPoint table.
        /// </summary>
        private void matchChecklist(string inspectionNumber, Survey survey, out Guid fK_KonZertSammelauftrag, out List<SurveyResult> wholeResults, long collectorId)
        {
            wholeResults = null;
            fK_KonZertSammelauftrag = Guid.Empty;
            //load kontroll data
            using (SqlDataReader reader = base.ExecuteCommandReader($"select PK_KonZertSammelauftrag from KonZertSammelauftrag where KontFertig = 0 and InspectionNumber = '{inspectionNumber.Replace("'", "''")}' and Del = 0", CommandType.Text, null))
            {
                // Only the first returned record is read. The query above doubles single quotes in
                // the number so the value stays inside the SQL literal; for example A'1 becomes
                // A''1.
                if (reader.HasRows)
                {
                    reader.Read();
                    fK_KonZertSammelauftrag = reader.GetGuid(0);

                    //create mapping
                    Dictionary<int, Tuple<int, string>> dictChoiceIdPoints = new Dictionary<int, Tuple<int, string>>();
                    // Maps each choice id to its weight and text. Matrix choices enter only when
                    // they have both an id and a weight, while single and multiple choice enter
                    // with weight 0. Ids are cast from long to int, and Dictionary.Add throws on a
                    // repeated id.
                    foreach (var q in survey.Questions)
                    {
                        if (q.Family == QuestionFamily.Matrix || q.Family == QuestionFamily.SingleChoice || q.Family == QuestionFamily.MultipleChoice)
                        {
                            foreach (var c in q.Answers.Choices)
                            {
                                if (q.Family == QuestionFamily.Matrix)
                                {
                                    if (c.Id != null && c.Weight != null)
                                    {
                                        dictChoiceIdPoints.Add((int)c.Id.Value, new Tuple<int, string>(c.Weight.Value,c.Text));
                                    }
                                }
                                else if (q.Family == QuestionFamily.SingleChoice || q.Family == QuestionFamily.MultipleChoice)
                                {
                                    if (c.Id != null)
                                    {
                                        dictChoiceIdPoints.Add((int)c.Id.Value, new Tuple<int, string>(0, c.Text));
                                    }
                                }
                            }
                        }
                    }

                    wholeResults = new List<SurveyResult>();
                    foreach (var response in survey.Responses)
                    {
                        // Responses from other collectors are ignored.
                        if (response.CollectorId != collectorId)
                        {
                            //if the survey does not belong to this inspection credo
                        }
                        else { 
                            foreach (var answer in response.Questions)
                            {
                                foreach (var item in answer.Answers)
                                {
                                    // Only matrix answers are scored; answers of any other family
                                    // add nothing.
                                    if (answer.ProcessedAnswer.QuestionFamily == QuestionFamily.Matrix)
                                    {
                                        var checklistpoints = DsDaten.Tables["ChecklistPoint"].Select($"AnswerID = '{item.RowId}'");
                                        // An answer counts only when exactly one checklist point
                                        // carries this row id and its choice is in the map;
                                        // otherwise it is dropped.
                                        if (checklistpoints.Length == 1 && dictChoiceIdPoints.ContainsKey((int)item.ChoiceId.Value))
                                        {
                                            var PK_KontrolleCheckliste = checklistpoints[0].Field<Guid>("FK_KontrolleCheckliste");
                                            var points = new List<int>();
                                            // points refers to the list stored in the matching
                                            // SurveyResult, so answers for the same checklist item
                                            // collect their weights in one list. A new result
                                            // takes the item's InverseCheckpoint flag.
                                            var wholeResult = wholeResults.Find(sm => sm.pk_kontrolleCheckliste == PK_KontrolleCheckliste);
                                            if (wholeResult != null)
                                                points = wholeResult.points;
                                            else
                                            {
                                                var result = new SurveyResult()
                                                {
                                                    pk_kontrolleCheckliste = PK_KontrolleCheckliste,
                                                    points = points,
                                                    inverse = checklistpoints.First().Field<bool>("InverseCheckpoint")
                                                };
                                                wholeResults.Add(result);
                                            }

                                            // Answers whose choice had no weight are skipped above,
                                            // because only weighted matrix choices were put in the
                                            // dictionary.
                                            points.Add(dictChoiceIdPoints[(int)item.ChoiceId.Value].Item1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                   
            }
        }

        /// <summary>
        /// Sends one update per checklist item with the mean of its weights. Each result holds at
        /// least one weight, because a result is created only just before a weight is added, so
        /// Average never sees an empty list. Null input does nothing.
        /// </summary>
        private void updateChecklist(List<SurveyResult> wholeResults)
        {
            try
            {
                if (wholeResults == null)
                    return;
                var parameterDict = new IDataAccessLayerBase.ProzedurParameterCollection();

                foreach (var checklistUpdate in wholeResults)
                {

                    // Inverse items score 100 minus each weight. For example, weights 20 and 70
                    // become 80 and 30, giving a mean of 55 instead of 45.
                    if (checklistUpdate.inverse)
                    {
                        //invert points
                        var invertedPoints = new List<int>();
                        foreach (var point in checklistUpdate.points)
                        {
                            invertedPoints.Add(100 - point);
                        }
                        checklistUpdate.points = invertedPoints;
                    }

                    double avgPoints = checklistUpdate.points.Average();

                    // One parameter collection is reused and cleared before each item, so no value
                    // carries over between items.
                    parameterDict.Clear();
                    parameterDict.Add("@PK_KontrolleCheckListe", checklistUpdate.pk_kontrolleCheckliste);
                    parameterDict.Add("@ValueNumericKo", avgPoints);
                    parameterDict.Add("@KontrollErgebis", "1");
                    parameterDict.Add("@FK_User", User);

                    base.ExecuteProcedurNonQuery("eCert_KontrolleCheckListeValue@Upd", parameterDict);
                }
            }
            catch (Exception ex)
            {
                // Rewraps any failure with the same message and keeps the original as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns whether import is allowed: false for an unknown number or a finished inspection.
        /// For a finished inspection the match table is still built.
        /// </summary>
        private async Task<bool> getChecklistData(string inspectionNumber, long surveyId)
        {
            // Single quotes are removed, not escaped, before the number is put into the SQL text.
            inspectionNumber = inspectionNumber.Replace("'", "");
            var allowImport = false;
            //checken ob daten ändern darf!
            using (SqlDataReader reader = base.ExecuteCommandReader($"select PK_KonZertSammelauftrag, KontFertig from KonZertSammelauftrag where InspectionNumber = '{inspectionNumber}' and Del = 0", CommandType.Text, null))
            {
                if (reader.HasRows)
                {
                    reader.Read();
                    Guid PK_KonZertSammelauftrag = reader.GetGuid(0);
                    var kontFertig = reader.GetBoolean(1);
                    if (kontFertig)
                        allowImport = false;
                    else
                        allowImport = true;

                    // Details come from the cache, or from the API through loadDetailData.
                    Survey survey = await Task.Run(() =>
                    {
                        return loadDetailData(surveyId);
                    });

                    // Loads the checkpoints for this inspection into DsDaten. The matrix loop
                    // below writes each matched SurveyMonkey row id into this table's AnswerID for
                    // matchChecklist.
                    DataTable dtChecklistPoints = addDsTable("ChecklistPoint", "ChecklistPoint", false, PK_KonZertSammelauftrag.ToString()); //get the checklist of this inspection number
                    // The counter numbers questions from 1 and skips text boxes. It is raised
                    // before the matrix test, so non-matrix questions also use up numbers.
                    int counter = 0;
                    foreach (Question question in survey.Questions)
                    {
                        if (question.Subtype != QuestionSubtype.TextBox)
                            counter += 1;

                        //add to checlistMatches Tabells 
                        if (question.Family == QuestionFamily.Matrix)
                        {
                            foreach (Row answer in question.Answers.Rows)
                            {
                                DataRow newRow = DsDaten.Tables["SurveyMonkeyQuestionMatch"].NewRow();
                                // The code is the three-digit question number followed by the
                                // two-digit row position; question 7, row 3 gives 00703. It must
                                // equal a checkpoint's Code to match.
                                var mappingKey = counter.ToString().PadLeft(3, '0') + answer.Position.ToString().PadLeft(2, '0');
                                newRow["Code"] = mappingKey;
                                // The lazy pattern strips HTML tags from the first heading, so
                                // <b>Hygiene</b> becomes Hygiene, and then ": " and the row text
                                // are appended.
                                newRow["SurveyMonkyAnswer"] = Regex.Replace(question.Headings[0].Heading, "<.*?>", string.Empty) + ": " + answer.Text;
                                newRow["Type"] = question.Family.Value.ToString();
                                var kontrolleCheckpointRow = dtChecklistPoints.Select($"Code = '{mappingKey}'");
                                // Only a unique code match links the row. Zero or several matches
                                // leave Match false and the checkpoint untouched.
                                if (kontrolleCheckpointRow.Length == 1)
                                {
                                    newRow["FK_KontrolleCheckliste"] = kontrolleCheckpointRow.First().Field<Guid>("FK_KontrolleCheckliste");
                                    newRow["ChecklistText"] = kontrolleCheckpointRow.First().Field<string>("ChecklistText");
                                    newRow["Match"] = true;
                                    newRow["Inverse"] = kontrolleCheckpointRow.First().Field<bool>("InverseCheckpoint");
                                    kontrolleCheckpointRow.First().SetField<Int64>("AnswerID", answer.Id.Value);
                                }
                                else
                                    newRow["Match"] = false;

                                DsDaten.Tables["SurveyMonkeyQuestionMatch"].Rows.Add(newRow);
                            }
                        }
                        
                    }
                }
            }

            return allowImport;
        }

        /// <summary>
        /// Fetches the survey list with the configured token. It adds one ImportSurveyMonkey row
        /// per collector for each survey that has an id and whose nickname starts with eCert in any
        /// letter case. A survey without collectors adds no row.
        /// </summary>
        private void loadApiData()
        {
            accessToken = LoadEinstellung<string>("SurveyMonkey.AccessToken", accessToken);
            using (var monkeyApi = new SurveyMonkeyApi(accessToken))
            {
                List<Survey> surveys = monkeyApi.GetSurveyList();

                List<Int64> loadedSurveys = new List<long>();
                for (int i = 0; i < surveys.Count; i++)
                {
                    Survey survey = surveys[i];

                    //filter surveys, they must start with "eCert"
                    if (survey.Nickname.ToLower().StartsWith("ecert") && survey.Id.HasValue)
                    {
                        //get Collectors
                        List<Collector> collectors = monkeyApi.GetCollectorList(survey.Id.Value);
                        var nickname = "";
                        foreach (Collector col in collectors)
                        {
                            bool closed = true;

                           
                            nickname = col.Name;
                            // Closed is true only when the collector reports a closed status; a
                            // missing status counts as open.
                            if (col.Status == null || col.Status.Value != Collector.StatusType.closed)
                                closed = false;
                            

                            DataRow newRow = DtImportSurveyMonkey.NewRow();
                            // Each row gets a new comb GUID key.
                            newRow["PK_ImportSurveyMonkey"] = Midetec.Core.GuidEx.NewCombGuid();
                            newRow["SurveyMonkeyID"] = survey.Id;
                            newRow["Title"] = survey.Title;
                            newRow["Nickname"] = nickname;
                            newRow["Language"] = survey.Language;
                            newRow["DateCreated"] = survey.DateCreated;
                            newRow["DateModified"] = survey.DateModified;
                            newRow["Closed"] = closed;
                            newRow["CollectorId"] = col.Id;
                            DtImportSurveyMonkey.Rows.Add(newRow);

                            loadedSurveys.Add(survey.Id.Value);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns a cached survey by id, or fetches its responses from the API with the current
        /// token and caches the result. Later calls for the same id therefore make no request.
        /// </summary>
        private Survey loadDetailData(long id)
        {
            //check if detail for this survey is already loaded
            var cachedSurvey = loadedSurvey.FirstOrDefault(s => s.Id.Value == id);
            if(cachedSurvey != null)
            {
                //survey already loaded
                return cachedSurvey;
            }
            else
            {
                //has to be loaded from the monkey
                using (var monkeyApi = new SurveyMonkeyApi(accessToken))
                {
                    Survey survey = monkeyApi.PopulateSurveyResponseInformation(id);
                    loadedSurvey.Add(survey);
                    return survey;
                }
            }
        }

        #region LOG survey monkey export into database
        /// <summary>
        /// saves the passed survey as json into the eCert database
        /// </summary>
        private void saveJson(Guid FK_KonZertSammelauftrag, Int64 SurveyMonkeyId, string InspectionNumber, string json)
        {
            // Passes the inspection key, the SurveyMonkey id, the inspection number and the base
            // User value. importSurvey calls this only after the checklist update has finished
            // without an exception.
            var parameterDict = new IDataAccessLayerBase.ProzedurParameterCollection
            {
                { "@FK_KonZertSammelauftrag", FK_KonZertSammelauftrag},
                { "@SurveyMonkeyId", SurveyMonkeyId},
                { "@InspectionNumber", InspectionNumber},
                { "@Data", json },
                { "@FK_User", User }
            };

            base.ExecuteProcedurNonQuery("eCert_LogSurveyMonkey@Ins", parameterDict);
        }


        #endregion

        #endregion
        /// <summary>
        /// Collects the weights gathered for one checklist item, plus whether its scores are
        /// inverted before averaging.
        /// </summary>
        public class SurveyResult {

            public Guid pk_kontrolleCheckliste { get; set; }
            public List<int> points { get; set; }

            public bool inverse { get; set; }
        }
    }
}
