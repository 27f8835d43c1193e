namespace GARNELIO.App.Expression.Hyper {
    /// <summary>
    /// One word of an expression, as read by the interpreter.
    /// </summary>
    internal interface IWord {
        WordType Type { get; }
        string Text { get; set; }
    }
}
