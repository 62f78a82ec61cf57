/*
 * Result of a resolve or publish: a Siren, a follow-up Location or a Problem, plus HTTP info.
 */
using System;
using ValvaTec.Common;

namespace ValvaTec.Hypermedia.WebAccess
{
    public class QueryCommandResponse
    {
        public Uri Location { get; set; }

        public Siren Siren  { get; set; }

        public Problem Problem { get; set; }

        public HttpInfo Info { get; set; }
    }
}
