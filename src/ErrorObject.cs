namespace RUNEDITS_NET
{
    /// <summary>
    /// One problem met during a run or a report: its type, or the engine's code, where it happened
    /// and what happened.
    /// </summary>
    public class ErrorObject
    {
        public ErrorType errorType;
        public int errorCode;
        public string className;
        public string functionName;
        public string errorMessage;

        public ErrorObject(ErrorType type, string className, string functionName, string message)
        {
            this.errorType = type;
            this.errorCode = 0;
            this.className = className;
            this.functionName = functionName;
            this.errorMessage = message;
        }

        public ErrorObject(int engineCode, string className, string functionName, string message)
            : this(ErrorType.EditEngine, className, functionName, message)
        {
            this.errorCode = engineCode;
        }
    }
}
