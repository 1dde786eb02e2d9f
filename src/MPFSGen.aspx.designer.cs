namespace DP_JSON
{
    public partial class MPFSGen
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
