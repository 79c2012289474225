#pragma warning disable 1591

namespace pn
{
    using System.Collections.Generic;
    using Bond;

    [Schema]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public class Response
    {
        [Id(0)] public pn.Route route { get; set; }

        [Id(1)] public pn.Profile profile { get; set; }

        [Id(2)] public Bond.IBonded<pn.PolyResult> polyResult { get; set; }

        public Response()
            : this("pn.Response", "Response")
        {}

        protected Response(string fullName, string name)
        {
            route = new pn.Route();
            profile = new pn.Profile();
            polyResult = Bond.Bonded<pn.PolyResult>.Empty;
        }
    }

    [Schema]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public class SurveyItem
    {
        [Id(0)] public string txn_id { get; set; }

        [Id(1)] public pn.Kind kind { get; set; }

        [Id(2)] public pn.Status status { get; set; }

        [Id(3)] public string time_of_request { get; set; }

        public SurveyItem()
            : this("pn.SurveyItem", "SurveyItem")
        {}

        protected SurveyItem(string fullName, string name)
        {
            txn_id = "";
            kind = pn.Kind.DFLT;
            status = pn.Status.waiting;
            time_of_request = "";
        }
    }

    [Schema]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public class Survey
    {
        [Id(0)] public pn.Route route { get; set; }

        [Id(1)] public System.Collections.Generic.List<pn.SurveyItem> items { get; set; }

        public Survey()
            : this("pn.Survey", "Survey")
        {}

        protected Survey(string fullName, string name)
        {
            route = new pn.Route();
            items = new System.Collections.Generic.List<pn.SurveyItem>();
        }
    }

} // pn
#pragma warning restore 1591
