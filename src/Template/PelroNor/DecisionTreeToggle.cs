namespace Template.PelroNor
{
    /// <summary>An answer of a Decision-tree task, carrying the answer it stands for.</summary>
    public class DecisionTreeToggle : AnswerToggle
    {
        public DecisionTreeAnswer decisionTreeAnswer;

        public void InitData(DecisionTreeAnswer answer)
        {
            decisionTreeAnswer = answer;
        }
    }
}
