namespace Template.PelroNor
{
    /// <summary>The answer PlayManager.SelectAnswer and AnswerFeedbackCompleted pass on.</summary>
    public class AnswerItem
    {
    }
}
