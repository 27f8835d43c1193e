/*
 * Turns an expression string into a Procedure of calculation steps in three passes. WordAnalyse
 * cuts the text into words: brackets, commas, constants, identifiers and runs of symbol
 * characters. Gramma turns identifiers before '(' and mapped names into operators, and replaces
 * each symbol word with its registered definition for the arity its neighbours give. The nested
 * Expression class then reduces the list bracket by bracket, emitting one CalculationStep per
 * operator. Symbols and mappings must be registered before GenerateProcedure is called, because
 * Gramma reads those lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GARNELIO.App.Expression.Hyper
{
    /// <summary>
    /// The Expression Interpreter.
    /// </summary>
    public sealed partial class Interpreter
    {
        /// <summary>
        /// Creates an exemplar of the Interpreter.
        /// </summary>
        public Interpreter()
        {
            // The default factory is given no extra definer types, so it searches only the
            // Operators type for operator methods.
            Fac = new OperatorFactory();
        }

        /// <summary>
        /// Creates an exemplar of the Interpreter.
        /// </summary>
        /// <param name="Factory">customized factory</param>
        public Interpreter(OperatorFactory Factory)
        {
            // This factory is handed to every Expression that Gramma builds, so its cache of
            // resolved operators persists across GenerateProcedure calls.
            Fac = Factory;
        }

        /// <summary>
        /// Regists a symbol.
        /// </summary>
        /// <param name="Text">the symbol's text</param>
        /// <param name="Arity">arity</param>
        /// <param name="Priority">priority</param>
        /// <param name="OptName">associated operator's name</param>
        public void RegistSymbol(string Text, int Arity, int Priority, string OptName)
        {
            // Each character must be one of LegalSymbolCharacters, because the lexer only groups
            // those characters into symbol words; a symbol with any other character could never be
            // matched.
            foreach (char Ch in Text)
            {
                if (!LegalSymbolCharacters.Contains(Ch))
                    throw new ExpressionException(String.Format("Invalid character:'{0}' for a symbol to regist.", Ch));

                // Arity 1 means a prefix operator with only a right operand, and 2 an infix
                // operator; GetSymbolArity yields no other value.
                if (Arity > 2 || Arity < 1)
                    throw new ExpressionException(String.Format("Arity value:\"{0}\" is not in the range.", Arity));
            }

            // Duplicates are not rejected, and FindSymbol returns the first entry for a text and
            // arity, so an earlier registration wins. The same text may be registered once with
            // arity 1 and once with arity 2, such as '-' for negation and for subtraction.
            ReservedSymbols.Add(new Symbol() { Text = Text, Arity = Arity, Priority = Priority, OptName = OptName });
        }

        public int CheckSymbolPriority(string Text, int Arity)
        {
            // First throws InvalidOperationException when no symbol with this text and arity is
            // registered, whereas FindSymbol raises an ExpressionException.
            return (from s in ReservedSymbols
                    where s.Text == Text && s.Arity == Arity
                    select s.Priority).First();
        }

        /// <summary>
        /// Regists a variable mapping.
        /// </summary>
        /// <param name="Text">variable's name</param>
        /// <param name="OptName">associated operator's name</param>
        public void RegistVariableMapping(string Text, string OptName)
        {
            foreach (char Ch in Text)
            {
                // Only the characters that PickVariable accepts are allowed, so the name can be
                // lexed as a single Variable word.
                if (!Char.IsLetterOrDigit(Ch) && Ch != '_')
                    throw new ExpressionException(String.Format("Invalid character:'{0}' for a varialbe name.", Ch));
            }

            // A name can be mapped only once; mapping it again throws instead of replacing the
            // earlier mapping.
            if (VariableMapping.ContainsKey(Text))
                throw new ExpressionException(String.Format("Variable name:\"{0}\" has already be mapped.", Text));

            // The operator name is stored upper-cased, which matches how Gramma upper-cases
            // function names before they reach the factory.
            VariableMapping.Add(Text, OptName.ToUpper());
        }

        /// <summary>
        /// Generates a step series.
        /// </summary>
        public Procedure GenerateProcedure(string Expression)
        {
            try
            {
                return Gramma(WordAnalyse(Expression)).GenerateProcedure();
            }
            catch (ExpressionException e)
            {
                // Only the message is kept, so the caller gets a fresh ExpressionException.
                // Exceptions of any other type pass through unchanged.
                throw new ExpressionException(e.Message);
            }
        }

        private List<IWord> WordAnalyse(string Expression)
        {
            // Each WordSplit call consumes at least one character and returns the rest, so the
            // loop ends once the text is used up.
            List<IWord> Words = new List<IWord>();
            while (Expression != "") Expression = WordSplit(Expression, Words);
            return Words;
        }

        private string WordSplit(string Expression, List<IWord> Words)
        {
            // The choice rests on the first character only; the Pick methods then take the longest
            // run that fits.
            switch (Expression[0])
            {
                case '(':
                    // The shared BeginBracket, EndBracket and Comma instances are added rather
                    // than new objects, because Gramma and Expression compare words to them by
                    // reference.
                    Words.Add(BeginBracket);
                    return Expression.Substring(1);
                case ')':
                    Words.Add(EndBracket);
                    return Expression.Substring(1);
                case '"':
                    string StringValue;
                    string OutputExp =  PickString(Expression, out StringValue);
                    // The constant is stored without its quotes; Expression adds quotes again when
                    // it passes constants as step parameters.
                    Words.Add(new Constant() { Text = StringValue });
                    return OutputExp;
                case ',':
                    Words.Add(Comma);
                    return Expression.Substring(1);
                default:
                    // A leading '.' also starts a number, so .5 is read as 0.5.
                    if (Char.IsDigit(Expression[0]) || Expression[0] == '.')
                    {
                        double NumberValue;
                        string ExpressionToOutput = PickNumeric(Expression, out NumberValue);
                        // The value is re-formatted with ToString, so the source text is not kept;
                        // for example, 007 becomes 7.
                        Words.Add(new Constant() { Text = NumberValue.ToString() });
                        return ExpressionToOutput;
                    }
                    else if (Char.IsLetterOrDigit(Expression[0]) || Expression[0] == '_')
                    {
                        string Name;
                        string ExpressionToOutput = PickVariable(Expression, out Name);
                        Words.Add(new Variable() { Text = Name });
                        return ExpressionToOutput;
                    }
                    else if (LegalSymbolCharacters.Contains(Expression[0]))
                    {
                        string SymbolText;
                        string ExpressionToOutput = PickSymbol(Expression, out SymbolText);
                        // Arity -1 is a placeholder. Gramma replaces this word with the registered
                        // Symbol once its arity is known.
                        Words.Add(new Symbol() { Text = SymbolText, Arity = -1 });
                        return ExpressionToOutput;
                    }
                    // Characters that match no case, including whitespace, are dropped.
                    return Expression.Substring(1);
            }
        }

        /// <summary>
        /// Scans from the character after the opening quote and returns the text after the closing
        /// quote. A backslash is removed and the character after it is kept literally, without
        /// being checked, so the input "a\"b" gives the constant a"b.
        /// </summary>
        private string PickString(string Expression, out string Constant)
        {
            // A lone quote leaves no room for a closing quote.
            if (Expression.Length == 1) throw new ExpressionException("Unfinished string constant.");

            bool InEscape = false;
            for (int i = 1; i < Expression.Length; ++i)
            {
                if (InEscape)
                {
                    // Removing the backslash shifts the escaped character to i - 1. Decrementing i
                    // makes the loop resume just after that character, so an escaped quote never
                    // ends the string.
                    Expression = Expression.Remove(i - 1, 1);
                    --i;
                    InEscape = false;
                }
                else
                {
                    switch (Expression[i])
                    {
                        case '\\':
                            InEscape = true;
                            break;
                        case '\"':
                            if (i == 1)
                                Constant = "";
                            else
                                Constant = Expression.Substring(1, i - 1);

                            if (i != Expression.Length - 1)
                                return Expression.Substring(i + 1);
                            else return "";
                    }
                }
            }

            // Reached when the text ends before an unescaped closing quote, including when it ends
            // right after a backslash.
            throw new ExpressionException("Unfinished string constant.");
        }

        private string PickNumeric(string Expression, out double Constant)
        {
            // Takes the longest run of digits and dots; WordSplit has already checked the first
            // character. A run such as 1.2.3 fails TryParse and throws, and 1e5 stops at 'e',
            // which leaves e5 to be read as an identifier.
            for (int i = 1; i < Expression.Length; ++i)
            {
                char Ch = Expression[i];
                if (!Char.IsDigit(Ch) && Ch != '.')
                {
                    string sExp = Expression.Substring(0, i);
                    // The scan takes '.' as the decimal separator, so the text is read in the
                    // invariant culture whatever the current one is.
                    if (Double.TryParse(sExp, NumberStyles.Float, CultureInfo.InvariantCulture, out Constant))
                        return Expression.Substring(i);
                    else
                        throw new ExpressionException(String.Format("Invalid number format:\"{0}\"", sExp));
                }
            }

            // The whole remaining text is digits and dots.
            if (Double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out Constant))
                return "";
            else
                throw new ExpressionException(String.Format("Invalid number format:\"{0}\"", Expression));
        }

        private string PickVariable(string Expression, out string Variable)
        {
            // Takes the longest run of letters, digits and '_' from the start.
            for (int i = 1; i < Expression.Length; ++i)
            {
                char Cur = Expression[i];
                if (!(Char.IsLetterOrDigit(Cur) || Cur == '_'))
                {
                    Variable = Expression.Substring(0, i);
                    return Expression.Substring(i);
                }
            }
            Variable = Expression;
            return "";
        }

        private string PickSymbol(string Expression, out string Symbol)
        {
            // Takes the longest run of LegalSymbolCharacters from the start, in the same way as
            // PickVariable.
            for (int i = 1; i < Expression.Length; ++i)
            {
                if (!LegalSymbolCharacters.Contains(Expression[i]))
                {
                    Symbol = Expression.Substring(0, i);
                    return Expression.Substring(i);
                }
            }
            Symbol = Expression;
            return "";
        }

        /// <summary>
        /// Rewrites the word list in place before reduction. An identifier directly followed by '('
        /// becomes an Operator named by its upper-cased text; any other identifier that is not
        /// mapped stays a Variable.
        /// </summary>
        private Expression Gramma(List<IWord> Words)
        {
            for (int i = 0; i < Words.Count; ++i)
            {
                switch (Words[i].Type)
                {
                    case WordType.Var:
                        if (i < Words.Count - 1 && Words[i + 1].Type == WordType.Brt &&
                            ((Bracket)Words[i + 1]).Begin)
                        {
                            Words[i] = new Operator() { Text = Words[i].Text.ToUpper() };
                            continue;
                        }
                        else if (VariableMapping.ContainsKey(Words[i].Text))
                        {
                            // A mapped name becomes its mapped Operator, followed by an inserted
                            // empty bracket pair, so it is reduced as a zero-argument call. Adding
                            // 2 to i skips the two inserted brackets.
                            Words[i] = new Operator() { Text = VariableMapping[Words[i].Text] };
                            Words.InsertRange(i + 1, new IWord[] { BeginBracket, EndBracket });
                            i += 2;
                            continue;
                        }
                        break;
                    case WordType.Sym:
                        // Arity is judged from the neighbours as they stand at this point: words
                        // to the left are already rewritten and words to the right are not. In
                        // 2+pi the next word is still the Variable pi and counts as an operand; in
                        // pi+2 the previous word is the inserted EndBracket.
                        Words[i] = FindSymbol(Words[i].Text, GetSymbolArity(Words, i));
                        break;
                }
            }
            // The factory is handed on so that each step can resolve its operator.
            return new Expression(Words, Fac);
        }

        /// <summary>
        /// Counts a left operand when the previous word is a Variable, a Constant or ')', and
        /// requires a right operand that is a Variable, a Constant or '(', throwing otherwise. So
        /// -x gives 1 and a-x gives 2, while a- and a - -b throw, because a symbol is never an
        /// operand.
        /// </summary>
        private int GetSymbolArity(List<IWord> Environment, int Index)
        {
            int Arity = 0;
            if (Index > 0)
            {
                IWord Previous = Environment[Index - 1];
                if (Previous.Type == WordType.Var || Previous.Type == WordType.Con || Previous == EndBracket)
                    ++Arity;
            }
            if (Index < Environment.Count - 1)
            {
                IWord Next = Environment[Index + 1];
                if (Next.Type == WordType.Var || Next.Type == WordType.Con || Next == BeginBracket)
                    ++Arity;
                else
                    throw new ExpressionException(String.Format("Symbol:\"{0}\" has no parameter following it.", Environment[Index].Text));
            }
            else throw new ExpressionException(String.Format("Symbol:\"{0}\" has no parameter following it.", Environment[Index].Text));

            if (Arity == 0)
                throw new ExpressionException(String.Format("Symbol:\"{0}\" has no parameters.", Environment[Index].Text));

            return Arity;
        }

        private Symbol FindSymbol(string Text, int Arity)
        {
            // Matching is exact on text and arity, and the registered instance itself is returned.
            // Every occurrence of a symbol in an expression is therefore the same object, which
            // SequenceProcess relies on.
            var Matches = from Symbol in ReservedSymbols
                       where Symbol.Text == Text && Symbol.Arity == Arity
                       select Symbol;
            if (Matches.Count() > 0)
                return Matches.First();
            else
                throw new ExpressionException(String.Format("No symbol matches requirement with text \"{0}\" and arity {1}.", Text, Arity));
        }

        /// <summary>
        /// These shared marker words are the only bracket and comma instances in any word list, so
        /// == and IndexOf find them by reference.
        /// </summary>
        private static readonly Bracket BeginBracket = new Bracket() { Text = "(" };
        private static readonly Bracket EndBracket = new Bracket() { Text = ")" };
        private static readonly Seperator Comma = new Seperator() { Text = "," };
        /// <summary>
        /// This factory is passed to every Expression that Gramma builds.
        /// </summary>
        private OperatorFactory Fac;
        /// <summary>
        /// FindSymbol and CheckSymbolPriority search this list in registration order.
        /// </summary>
        private List<Symbol> ReservedSymbols = new List<Symbol>();
        /// <summary>
        /// Maps a bare name to an upper-cased operator name; Gramma turns such a name into a
        /// zero-argument call.
        /// </summary>
        private Dictionary<string, string> VariableMapping = new Dictionary<string, string>();
    }

    partial class Interpreter
    {
        /// <summary>
        /// These are the characters the lexer groups into symbol words, and the only ones
        /// RegistSymbol accepts. Brackets, comma, double quote, '.', '_', letters and digits are
        /// absent because other kinds of word use them.
        /// </summary>
        public static readonly char[] LegalSymbolCharacters = new char[]
        {
            '~', '`', '!', '@', '#', '$', '%', '^', '&', '*',
            '-', '=', '+', '|', '\\', '/', '?', ';', ':', '<',
            '>', '\'', '[', ']', '{', '}'
        };

        /// <summary>
        /// Reduces a resolved word list to a Procedure. Each BracketProcess call rewrites the
        /// innermost bracket pair, or the whole list once no brackets remain, into a single
        /// Variable that names the result of the steps it emitted.
        /// </summary>
        private class Expression
        {
            internal Expression(List<IWord> Words, OperatorFactory Fac)
            {
                this.Words = Words;
                this.Fac = Fac;
                Proc = new Procedure();
            }

            private int FirstEndBracket
            {
                get
                {
                    // IndexOf uses reference equality here because Bracket does not override
                    // Equals.
                    return Words.IndexOf(EndBracket);
                }
            }

            /// <summary>
            /// The nearest '(' before the first ')' opens the innermost pair, because no ')' comes
            /// earlier; in f(g(x)) this is the pair around x. A ')' with no '(' before it throws,
            /// and -1 passes through unchanged.
            /// </summary>
            private int GetPreviousBeginBracket(int EndBracketIndex)
            {
                if (EndBracketIndex == -1) return -1;

                for (int i = EndBracketIndex - 1; i >= 0; --i)
                    if (Words[i] == BeginBracket)
                        return i;

                throw new ExpressionException("Unclosed bracket.");
            }

            private void FirstBracketPair(out int Begin, out int End)
            {
                End = FirstEndBracket;
                Begin = GetPreviousBeginBracket(End);
            }

            private int LastBeginBracket
            {
                get
                {
                    return Words.LastIndexOf(BeginBracket);
                }
            }

            /// <summary>
            /// Throws when the '(' has no ')' anywhere after it.
            /// </summary>
            private int GetNextEndBracket(int BeginBracketIndex)
            {
                if (BeginBracketIndex == -1) return -1;

                for (int i = BeginBracketIndex; i < Words.Count; ++i)
                    if (Words[i] == EndBracket)
                        return i;

                throw new ExpressionException("Unclosed bracket.");
            }

            private void LastBracketPair(out int Begin, out int End)
            {
                Begin = LastBeginBracket;
                End = GetNextEndBracket(Begin);
            }

            internal Procedure GenerateProcedure()
            {
                // An empty word list, such as one from blank input, yields a Procedure with no
                // steps. Otherwise each pass shrinks the list until the final pass emits the SELF
                // step and clears it.
                while (Words.Count > 0)
                    BracketProcess();
                return Proc;
            }

            private void BracketProcess()
            {
                int Begin, End;

                FirstBracketPair(out Begin, out End);

                int Begin2, End2;
                // This call throws Unclosed bracket when the last '(' has no ')' after it. For (x,
                // FirstBracketPair finds no ')' and returns -1, so this call is what reports the
                // error.
                LastBracketPair(out Begin2, out End2);

                if (Begin != -1) //there are " ... " brackets in the expression
                {
                    int InnerLength = End - Begin - 1; //the words' number within the bracket
                    //IF the bracket front is a function(operator) - IT CAN MEAN THAT THERE ARE PARAMETER ... IN THE BRACKET...
                    if (Begin > 0 && Words[Begin - 1].Type == WordType.Opt) 
                    {
                        Operator TempOpt = Words[Begin - 1] as Operator;
                        if (InnerLength == 0) //empty brackets( no words in the brackets)
                        {
                            // f() gives one step with no parameters. The operator and both
                            // brackets then collapse into its result Variable; index Begin is
                            // removed twice because ')' shifts down after '(' is removed.
                            string ResultVarName = Proc.RegistVariable();
                            Proc.Steps.Add(new CalculationStep(TempOpt.GetOpt(Fac), new string[] { }, ResultVarName));
                            //replace the operator and brackets
                            Words[Begin - 1] = new Variable() { Text = ResultVarName };
                            Words.RemoveAt(Begin);
                            Words.RemoveAt(Begin);
                        }
                        else //brackets are not empty( there are words between the brackets)
                        {
                            // semiend starts on '(' and is moved past '(' or the comma before each
                            // argument; the inner loop leaves it on the comma or ')' that ends the
                            // argument.
                            int semiend = Begin; //position for scaning the end of separate parameter expression

                            List<string> Parameters = new List<string>(); //temporary containing all parameters for the operator
                            do //for each parameter...
                            {
                                ++semiend; //next one after open-bracket is the first word

                                List<IWord> Subexpression = new List<IWord>();//temporary Section Expression for parameter 
                                // The pair is innermost, so an argument holds no brackets and ends
                                // at the next comma or ')'.
                                for (; Words[semiend] != Comma && Words[semiend] != EndBracket; ++semiend)
                                    Subexpression.Add(Words[semiend]);

                                // A lone constant is passed quoted and a lone variable by name,
                                // which lets a step tell constants from variable names. An empty
                                // argument, as in f(a,,b), goes to SequenceProcess, which throws.
                                if (Subexpression.Count == 1)
                                {
                                    if (Subexpression[0].Type == WordType.Con)
                                        Parameters.Add(String.Format("\"{0}\"", Subexpression[0].Text));
                                    else
                                    {
                                        Parameters.Add(Subexpression[0].Text);
                                        Proc.RegistUserVariable(Subexpression[0].Text);
                                    }
                                }
                                else
                                {
                                    string ResultVarName = SequenceProcess(Subexpression);
                                    Parameters.Add(ResultVarName);
                                }

                            } while (Words[semiend] == Comma);

                            string RetVar = Proc.RegistVariable();
                            Proc.Steps.Add(new CalculationStep(TempOpt.GetOpt(Fac), Parameters.ToArray(), RetVar));

                            // Removes the operator, '(', the inner words and ')'. For f(a,b) at
                            // index 0, Begin is 1 and InnerLength is 3, so 6 words go and the
                            // result Variable is inserted at 0.
                            Words.RemoveRange(Begin - 1, InnerLength + 3);
                            Words.Insert(Begin - 1, new Variable() { Text = RetVar });
                        }
                    }
                    else //IF the bracket front is NOT a function(operator) - IT CAN MEAN THAT THERE MAY BE NO PARAMETER OUTSIDE THE BRACKETS
                    {
                        if (InnerLength == 0) throw new ExpressionException("It must not be empty in brackets.");
                        if (InnerLength == 1) //there is 1 word between the brackets
                        {
                            if (Words[Begin + 1].Type != WordType.Con && Words[Begin + 1].Type != WordType.Var) //is not constant or variable
                                throw new ExpressionException("Invalid content in brackets.");
                            else //is constant or variable
                            {
                                // A plain group such as (x) just loses its brackets: removing '('
                                // shifts x to Begin and ')' to Begin + 1.
                                Words.RemoveAt(Begin);
                                Words.RemoveAt(Begin + 1);
                            }
                        }
                        else //there are more than 1 words in the bracket (and bracket is none-op)
                        {
                            // GetRange copies the inner words, so SequenceProcess works on the
                            // copy; the group and its brackets are then replaced by the result
                            // Variable.
                            string ResultVarName = SequenceProcess(Words.GetRange(Begin + 1, InnerLength));
                            Words.RemoveRange(Begin, InnerLength + 2);
                            Words.Insert(Begin, new Variable() { Text = ResultVarName });
                        }
                    }
                }
                else //no more " ... " bracket in the remaining expression
                {
                    int RestNum = Words.Count;
                    if (RestNum == 0) throw new ExpressionException("Empty expression.");
                    else if (RestNum == 1) //a single word is left
                    {
                        if (Words[0].Type != WordType.Con && Words[0].Type != WordType.Var)
                            throw new ExpressionException("Unfinished expression."); //the only remaining word must be Constant or Variable
                        else //constant or variable 

                        {
                            string param;
                            if (Words[0].Type == WordType.Con)
                                param = String.Format("\"{0}\"", Words[0].Text);
                            else
                            {
                                param = Words[0].Text;
                                Proc.RegistUserVariable(param);
                            }

                            
                            // Every non-empty expression ends here. The last remaining word is
                            // copied by the SELF operator into Proc.ResultVarName, and clearing
                            // the list ends the loop in GenerateProcedure. A plain 5, for example,
                            // yields one SELF step with the quoted parameter "5".
                            Proc.Steps.Add(new CalculationStep(Fac.GenerateOperatorObject("SELF"),
                                new string[] { param }, Proc.ResultVarName));

                            Words.Clear();
                        }
                    }
                    else //more than 1 operands are left (has at least an operator symbol)
                    {
                        // The list reduces to one Variable, which the next pass sends to the SELF
                        // step.
                        string ResultVarName = SequenceProcess(Words);
                        //all othere words is replaced with a single Variable
                        Words.Clear();
                        Words.Add(new Variable() { Text = ResultVarName });
                    }
                }
            } // end BracketProcess()

            /// <returns>the result variable name</returns>
            private string SequenceProcess(List<IWord> Subexp)
            {
                // Reduces a bracket-free word list in place by priority. Every integer from the
                // highest Priority down to the lowest is visited, and each symbol with that
                // priority is replaced, together with its operands, by a new result Variable. With
                // + at 1 and * at 2, a+b*c first emits a step for b and c, then one for a and that
                // result.
                var Priorities = from s in Subexp
                                 where s.Type == WordType.Sym
                                 select (Symbol)s;
                
                // A list with no symbol, such as a lone empty argument or two operands side by
                // side, cannot be reduced.
                if (Priorities.Count() == 0) throw new ExpressionException("Superfluous parameter(s), or unfinished expression.");

                int Top = Priorities.Max(s => s.Priority); int Bottom = Priorities.Min(s => s.Priority);

                string RetVar = String.Empty;

                for (int pi = Top; pi >= Bottom; pi--)
                {
                    Symbol[] Symbols = Subexp.Where(w => w.Type == WordType.Sym && ((Symbol)w).Priority == pi)
                        .Select(w => (Symbol)w).ToArray();

                    foreach (Symbol s in Symbols)
                    {
                        // Symbols is in left-to-right order, and a repeated symbol is the same
                        // registered instance, so IndexOf finds the leftmost occurrence not yet
                        // replaced. Equal priorities therefore apply left to right: a-b-c becomes
                        // (a-b)-c.
                        int index = Subexp.IndexOf(s);

                        switch (s.Arity)
                        {
                            case 1:
                                // A prefix symbol takes the next word. GetSymbolArity ensured such
                                // a word exists, and any bracket has already been reduced to a
                                // Variable.
                                IWord ParamMWord = Subexp[index + 1];
                                string ParamM;
                                if (ParamMWord.Type == WordType.Con)
                                    ParamM = '"' + ParamMWord.Text + '"';
                                else
                                {
                                    ParamM = ParamMWord.Text;
                                    // Constants are quoted as elsewhere; a name starting with a
                                    // digit is not registered as a user variable.
                                    if(!Char.IsDigit(ParamM[0])) Proc.RegistUserVariable(ParamM);
                                }
                                // When the list ends as a single word, the last step's result,
                                // kept in RetVar, is that word.
                                RetVar = Proc.RegistVariable();
                                Proc.Steps.Add(new CalculationStep(s.GetOpt(Fac), new string[] { ParamM }, RetVar));
                                // The symbol and its operand collapse into the result Variable, so
                                // later symbols see it as an operand.
                                Subexp.RemoveRange(index, 2);
                                Subexp.Insert(index, new Variable() { Text = RetVar });
                                break;
                            case 2:
                                IWord ParamLWord = Subexp[index - 1];
                                string ParamL;
                                if (ParamLWord.Type == WordType.Con)
                                    ParamL = '"' + ParamLWord.Text + '"';
                                else
                                {
                                    ParamL = ParamLWord.Text;
                                    if (!Char.IsDigit(ParamL[0])) Proc.RegistUserVariable(ParamL);
                                }
                                IWord ParamRWord = Subexp[index + 1];
                                string ParamR;
                                if (ParamRWord.Type == WordType.Con)
                                    ParamR = '"' + ParamRWord.Text + '"';
                                else
                                {
                                    ParamR = ParamRWord.Text;
                                    if (!Char.IsDigit(ParamR[0])) Proc.RegistUserVariable(ParamR);
                                }
                                RetVar = Proc.RegistVariable();
                                Proc.Steps.Add(new CalculationStep(s.GetOpt(Fac), new string[] { ParamL, ParamR }, RetVar));
                                // Removes the left operand, the symbol and the right operand,
                                // starting at index - 1, and puts the result Variable there.
                                Subexp.RemoveRange(index - 1, 3);
                                Subexp.Insert(index - 1, new Variable() { Text = RetVar });
                                break;
                        }
                    }
                }
                
                // Leftover words mean operands without a symbol between them; a b + c, for
                // example, leaves a and the result of b + c.
                if (Subexp.Count > 1) throw new ExpressionException("Superfluous parameter(s), or unfinished expression.");

                return RetVar;
            }

            /// <summary>
            /// BracketProcess rewrites this list in place; at the top level it is the list built by
            /// WordAnalyse and Gramma.
            /// </summary>
            private List<IWord> Words;
            private OperatorFactory Fac;
            /// <summary>
            /// Collects the steps and the registered variables for one GenerateProcedure call.
            /// </summary>
            private Procedure Proc;
        }
    }
}
