// Stand-in for the job server's model: the errors the job syntax check reports.
namespace OBREZA.JobServer.Model
{
    public class SyntaxErrorBase
    {
        /// <summary>The step the error is in; 0 for the job itself or its trigger.</summary>
        public int StepNumber { get; }
        public string Message { get; }

        public SyntaxErrorBase(int stepNumber, string message)
        {
            StepNumber = stepNumber;
            Message = message;
        }

        public override string ToString() => Message;
    }

    public class SyntaxErrorUnknownTrigger : SyntaxErrorBase
    {
        public SyntaxErrorUnknownTrigger(string triggerName)
            : base(0, $"Trigger: \"{triggerName}\" was not found.") { }
    }
}
