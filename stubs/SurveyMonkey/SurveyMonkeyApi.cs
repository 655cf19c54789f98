// Stand-in for the SurveyMonkeyApi client library (not served by any registry): the members
// eCLib calls. It reads the SurveyMonkey v3 REST API (bearer token); the base address comes from
// the appSetting "SurveyMonkey.BaseUrl" (default https://api.surveymonkey.com/v3/).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using SurveyMonkey.Containers;
using SurveyMonkey.Enums;

namespace SurveyMonkey
{
    public class SurveyMonkeyApi : IDisposable
    {
        private readonly WebClient client = new WebClient();
        private readonly string baseUrl;

        public SurveyMonkeyApi(string accessToken)
        {
            baseUrl = (ConfigurationManager.AppSettings["SurveyMonkey.BaseUrl"] ?? "https://api.surveymonkey.com/v3/").TrimEnd('/') + "/";
            client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
            client.Encoding = System.Text.Encoding.UTF8;
        }

        private JObject Get(string path) { return JObject.Parse(client.DownloadString(baseUrl + path)); }

        /// <summary>All pages of a list resource.</summary>
        private IEnumerable<JToken> GetAll(string path)
        {
            for (int page = 1; ; page++)
            {
                JObject o = Get(path + (path.Contains("?") ? "&" : "?") + "per_page=100&page=" + page);
                var data = (JArray)o["data"] ?? new JArray();
                foreach (JToken t in data) yield return t;
                if (data.Count < 100 || o["links"]?["next"] == null) yield break;
            }
        }

        private static long? Id(JToken t) { long v; return t != null && long.TryParse((string)t, out v) ? v : (long?)null; }
        private static T? Enum<T>(JToken t) where T : struct { T v; return t != null && System.Enum.TryParse((string)t, true, out v) ? v : (T?)null; }

        public List<Survey> GetSurveyList()
        {
            return GetAll("surveys?include=nickname,language,date_created,date_modified").Select(t => new Survey
            {
                Id = Id(t["id"]), Title = (string)t["title"], Nickname = (string)t["nickname"] ?? "",
                Language = (string)t["language"], DateCreated = (DateTime?)t["date_created"], DateModified = (DateTime?)t["date_modified"]
            }).ToList();
        }

        public List<Collector> GetCollectorList(long surveyId)
        {
            return GetAll("surveys/" + surveyId + "/collectors?include=status").Select(t => new Collector
            {
                Id = Id(t["id"]), Name = (string)t["name"], Status = Enum<Collector.StatusType>(t["status"])
            }).ToList();
        }

        /// <summary>The survey with its questions and all responses.</summary>
        public Survey PopulateSurveyResponseInformation(long surveyId)
        {
            JObject d = Get("surveys/" + surveyId + "/details");
            var survey = new Survey
            {
                Id = Id(d["id"]), Title = (string)d["title"], Nickname = (string)d["nickname"] ?? "", Language = (string)d["language"],
                DateCreated = (DateTime?)d["date_created"], DateModified = (DateTime?)d["date_modified"]
            };
            foreach (JToken q in d["pages"]?.SelectMany(p => p["questions"] ?? new JArray()) ?? Enumerable.Empty<JToken>())
                survey.Questions.Add(new Question
                {
                    Id = Id(q["id"]),
                    Family = Enum<QuestionFamily>(((string)q["family"])?.Replace("_", "")),
                    Subtype = Enum<QuestionSubtype>(((string)q["subtype"])?.Replace("_", "")),
                    Headings = (q["headings"] ?? new JArray()).Select(h => new QuestionHeading { Heading = (string)h["heading"] }).ToList(),
                    Answers = new QuestionAnswers
                    {
                        Choices = (q["answers"]?["choices"] ?? new JArray()).Select(c => new Choice { Id = Id(c["id"]), Text = (string)c["text"], Weight = (int?)c["weight"] }).ToList(),
                        Rows = (q["answers"]?["rows"] ?? new JArray()).Select(r => new Row { Id = Id(r["id"]), Text = (string)r["text"], Position = (int?)r["position"] }).ToList()
                    }
                });
            foreach (JToken r in GetAll("surveys/" + surveyId + "/responses/bulk"))
            {
                var response = new Response { Id = Id(r["id"]), CollectorId = Id(r["collector_id"]) };
                foreach (JToken q in r["pages"]?.SelectMany(p => p["questions"] ?? new JArray()) ?? Enumerable.Empty<JToken>())
                {
                    long? qid = Id(q["id"]);
                    Question def = survey.Questions.FirstOrDefault(x => x.Id == qid);
                    response.Questions.Add(new ResponseQuestion
                    {
                        QuestionId = qid,
                        ProcessedAnswer = new ProcessedAnswer { QuestionFamily = def?.Family, QuestionSubtype = def?.Subtype },
                        Answers = (q["answers"] ?? new JArray()).Select(a => new ResponseAnswer { ChoiceId = Id(a["choice_id"]), RowId = Id(a["row_id"]), Text = (string)a["text"] }).ToList()
                    });
                }
                survey.Responses.Add(response);
            }
            return survey;
        }

        public void Dispose() { client.Dispose(); }
    }
}

namespace SurveyMonkey.Enums
{
    public enum QuestionFamily { SingleChoice, Matrix, OpenEnded, MultipleChoice, Demographic, Datetime, Presentation }
    public enum QuestionSubtype { Vertical, Horizontal, Menu, Rating, Ranking, Single, Multi, Essay, TextBox, Numerical, International, Us, DateOnly, TimeOnly, Both, Descriptive, Image, Video }
}

namespace SurveyMonkey.Containers
{
    public class Survey
    {
        public long? Id { get; set; }
        public string Title { get; set; }
        public string Nickname { get; set; }
        public string Language { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateModified { get; set; }
        public List<Question> Questions { get; set; } = new List<Question>();
        public List<Response> Responses { get; set; } = new List<Response>();
    }

    public class Question
    {
        public long? Id { get; set; }
        public QuestionFamily? Family { get; set; }
        public QuestionSubtype? Subtype { get; set; }
        public List<QuestionHeading> Headings { get; set; } = new List<QuestionHeading>();
        public QuestionAnswers Answers { get; set; } = new QuestionAnswers();
    }

    public class QuestionHeading { public string Heading { get; set; } }

    public class QuestionAnswers
    {
        public List<Choice> Choices { get; set; } = new List<Choice>();
        public List<Row> Rows { get; set; } = new List<Row>();
    }

    public class Choice
    {
        public long? Id { get; set; }
        public string Text { get; set; }
        public int? Weight { get; set; }
    }

    public class Row
    {
        public long? Id { get; set; }
        public string Text { get; set; }
        public int? Position { get; set; }
    }

    public class Collector
    {
        public enum StatusType { @new, open, closed }
        public long? Id { get; set; }
        public string Name { get; set; }
        public StatusType? Status { get; set; }
    }

    public class Response
    {
        public long? Id { get; set; }
        public long? CollectorId { get; set; }
        public List<ResponseQuestion> Questions { get; set; } = new List<ResponseQuestion>();
    }

    public class ResponseQuestion
    {
        public long? QuestionId { get; set; }
        public ProcessedAnswer ProcessedAnswer { get; set; }
        public List<ResponseAnswer> Answers { get; set; } = new List<ResponseAnswer>();
    }

    public class ProcessedAnswer
    {
        public QuestionFamily? QuestionFamily { get; set; }
        public QuestionSubtype? QuestionSubtype { get; set; }
    }

    public class ResponseAnswer
    {
        public long? ChoiceId { get; set; }
        public long? RowId { get; set; }
        public string Text { get; set; }
    }
}
