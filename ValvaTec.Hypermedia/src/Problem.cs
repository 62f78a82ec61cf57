/*
 * Models an HTTP problem body with title, status and detail, plus an exception that carries it, so
 * failed requests can be raised with the server's explanation.
 */
using System;

using JsonPath;

namespace ValvaTec.Hypermedia
{
    public class Problem
    {
        public Problem() { }

        public Problem(string problemJson)
        {
            // Parsing never escapes: any exception while reading the JSON becomes a Problem whose
            // Title is the exception message and whose Detail is the raw input.
            try
            {
                if (!string.IsNullOrEmpty(problemJson))
                {
                    var node = new Node(problemJson);
                    Title  = node["title"].AsString;
                    Status = node["status"].AsString;
                    Detail = node["detail"].AsString;
                }
                else
                {
                    // Status stays null for empty input, so ExecuteWebRequest can fill it from the
                    // HTTP status code.
                    Title  = "";
                    Detail = "";
                }
            }
            catch (Exception e)
            {
                Title  = e.Message;
                Detail = problemJson;
            }
        }

        public string Title { get; set; }
        public string Status { get; set; }
        public string Detail { get; set; }
    }

    public class ProblemException : Exception
    {
        public Problem Problem { get; set; }

        public ProblemException(Problem problem) : base(problem.Title)
        {
            Problem = problem;
        }

        /// <summary>
        /// Formats as Title(Status): Detail, e.g. Not Found(404): no such shop.
        /// </summary>
        public override string ToString()
        {
            if (Problem != null)
                return string.Format("{0}({1}): {2}", Problem.Title, Problem.Status, Problem.Detail);
            
            return base.ToString();
        }
    }
}
