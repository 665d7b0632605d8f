// Stand-in for Unity Analytics (UnityEngine.Analytics): the answer to Analytics.CustomEvent.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }
}
