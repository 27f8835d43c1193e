namespace GARNELIO.App.Expression.Hyper
{
    partial class Interpreter
    {
    }
}
