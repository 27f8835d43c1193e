using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace GARNELIO.App.Expression.Hyper {
    public static class Operators {
        public static string ADDITION(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // An empty argument list sums to 0.
            var Result = Numbers.Sum();            
            return Result.ToString(); 
        }
        public static string SUBTRACTION(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Subtracts every later argument from the first by taking twice the first minus the
            // total, so 10, 3, 2 gives 20 - 15 = 5, and one argument returns itself.
            var Result = 2 * Numbers[0] - Numbers.Sum();
            return Result.ToString(); 
        }
        public static string MULTIPLICATION(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Starting at 1 means no arguments gives 1.
            var Result = 1d; 
            foreach (var n in Numbers)
                Result *= n;
            return Result.ToString();
        }
        public static string DIVISION(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Divides left to right, so 100, 5, 2 gives 10; division by zero follows double rules
            // and yields infinity or NaN.
            var Result = Numbers[0]; 
            for (var i = 1; i < Numbers.Count(); i++)
                Result /= Numbers[i];
            return Result.ToString(); 
        }
        public static string MINUS(params string[] Params) {
            var Number = Convert.ToDouble(Params[0]);
            var Result = 0 - Number;
            return Result.ToString();
        }
        public static string SELF(params string[] Params) {
            // Passes the first argument through without parsing, so text survives unchanged.
            return Params[0];
        }
        public static string ABS(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Abs(Numbers[0]);
            return Result.ToString();
        }
        public static string REMAIN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // The % operator keeps the sign of the dividend, so -7 and 3 give -1.
            var Result = Numbers[0] % Numbers[1];
            return Result.ToString();
        }
        public static string POW(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Pow(Numbers[0], Numbers[1]);
            return Result.ToString();
        }
        public static string LOG(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Value first, base second, so 8 and 2 mean the base-2 logarithm of 8.
            var Result = Math.Log(Numbers[0], Numbers[1]);
            return Result.ToString();
        }
        public static string TETRATION(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // The height is floored first, so 3.9 gives 3; a height below 2 skips the loop and
            // returns the base.
            var TopLevel = Convert.ToInt32(Math.Floor(Numbers[1]));
            var Result = Numbers[0];
            // Raising the base to the running result gives a power tower of height TopLevel; for
            // base 2 and height 4, 2^(2^(2^2)) is 65536.
            for (var i = 1; i < TopLevel; i++)
                Result = Math.Pow(Numbers[0], Result);
            return Result.ToString();
        }
        public static string SIN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Math.Sin and the other trigonometric functions below work in radians; ASIN and ACOS
            // give NaN outside -1 to 1.
            var Result = Math.Sin(Numbers[0]);
            return Result.ToString();
        }
        public static string COS(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Cos(Numbers[0]);
            return Result.ToString();
        }
        public static string TAN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Tan(Numbers[0]);
            return Result.ToString();
        }
        public static string ASIN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Asin(Numbers[0]);
            return Result.ToString();
        }
        public static string ACOS(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Acos(Numbers[0]);
            return Result.ToString();
        }
        public static string ATAN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            var Result = Math.Atan(Numbers[0]);
            return Result.ToString();
        }
        public static string FACTORIAL(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // Convert.ToInt32 rounds to nearest with ties to even, and the sign is dropped here; a
            // negative input later returns the reciprocal, so -3 gives 1/6.
            int IntNumber = Convert.ToInt32(Math.Abs(Numbers[0]));
            if (IntNumber == 0)
                return 1.ToString();
            // Each pass multiplies by i - 1, so 4 gives 4*3*2*1 = 24.
            double Result = IntNumber;
            for (int i = IntNumber; i > 1; i--)
                Result *= i - 1;
            return (Numbers[0] >= 0 ? Result : 1d / Result).ToString();
        }
        public static string PERMUT(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            uint M = Convert.ToUInt32(Numbers[0]);
            uint N = Convert.ToUInt32(Numbers[1]);
            uint Result = 1;
            // Multiplies the M largest integers up to N, with the count first and the total
            // second, so 2 and 5 give 4*5 = 20.
            for (uint i = N - M + 1;i <= N;i++) 
                Result *= i;
            return Result.ToString();
        }
        public static string COMBIN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            uint M = Convert.ToUInt32(Numbers[0]);
            uint N = Convert.ToUInt32(Numbers[1]);
            uint Result = 1;
            for (uint i = N - M + 1;i <= N;i++)
                Result *= i;
            // Dividing by M, M-1, down to 2 stays exact because a product of M consecutive
            // integers is divisible by M factorial; 2 and 5 give 20 / 2 = 10.
            for (uint i = M; i > 1;i--)
                Result /= i;
            return Result.ToString();
        }
        public static string GT(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            return (Numbers[0]>Numbers[1] ? 1 : 0).ToString();
        }
        public static string LT(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            return (Numbers[0]<Numbers[1] ? 1 : 0).ToString();
        }
        public static string EQ(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            return (Numbers[0]==Numbers[1] ? 1 : 0).ToString();
        }
        public static string AND(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            // The first zero returns 0; with no arguments the result is 1.
            foreach (var N in Numbers)
                if (N == 0)
                    return 0.ToString();
            return 1.ToString();
        }
        /// <summary>
        /// Any nonzero operand gives 1, so, as in AND, every nonzero value counts as true.
        /// </summary>
        public static string OR(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            foreach (var N in Numbers)
                if (N != 0)
                    return 1.ToString();
            return 0.ToString();
        }
        public static string GE(params string[] Params) {
            // Feeds the 1 or 0 strings of GT and EQ into OR, so for 3 and 3, GT gives 0, EQ gives
            // 1 and OR gives 1.
            return OR(GT(Params), EQ(Params));
        }
        public static string LE(params string[] Params) {
            return OR(LT(Params), EQ(Params));
        }
        public static string BETWEEN(params string[] Params) {
            // Tests the first argument against an inclusive range from the second to the third, so
            // 5, 1, 5 gives 1.
            return AND(GE(Params[0], Params[1]), LE(Params[0], Params[2]));
        }
        public static string NOT(params string[] Params) {
            var Number = Convert.ToDouble(Params[0]);
            return (Number==0 ? 1 : 0).ToString();
        }
        public static string NE(params string[] Params) {
            // NOT inverts the 1 or 0 from EQ.
            return NOT(EQ(Params));
        }
        public static string IN(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToList();
            // The first value is searched among the rest numerically, so 2 matches 2.0.
            var n = Numbers[0];
            Numbers.RemoveAt(0);
            return (Numbers.Contains(n)?1:0).ToString();
        }
        public static string ISNULL(params string[] Params) {
            // Only a null reference counts; an empty string gives 0.
            return (Params[0]==null?1:0).ToString();
        }
        public static string PI(params string[] Params) {
            // Constants ignore any arguments.
            return Math.PI.ToString();
        }
        public static string E(params string[] Params) {
            return Math.E.ToString();
        }

        /// <summary>
        /// One generator shared by every RANDOM call.
        /// </summary>
        private static Random ForRandom = new Random();
        public static string RANDOM(params string[] Params) {
            var Numbers = Params.Select(p => Convert.ToDouble(p)).ToArray();
            switch (Numbers.Length) {
                case 0:
                    // The difference of two values in [0, 1) lies strictly between -1 and 1 and
                    // peaks at 0.
                    return (ForRandom.NextDouble() - ForRandom.NextDouble()).ToString();
                case 1:
                    // One argument centres that spread on it, so 5 gives a value between 4 and 6.
                    return (Numbers[0] + ForRandom.NextDouble() - ForRandom.NextDouble()).ToString();
                default:
                    // Arguments beyond two are ignored; the spread is scaled to half the width
                    // around the midpoint, so 0 and 10 give a value between 0 and 10 peaking at 5.
                    var Width = Math.Abs(Numbers[1] - Numbers[0]);
                    return ((ForRandom.NextDouble() - ForRandom.NextDouble())/2 * Width + ((Numbers[0]+Numbers[1])/2)).ToString();
            }
        }


        public static string STR_EQ(params string[] Params) {
            // Ordinal, case-sensitive comparison of the raw text, so 2 and 2.0 differ.
            if (Params[0] != Params[1])
                return 0.ToString();
            return 1.ToString();
        }
        public static string STR_CONTAIN(params string[] Params) {
            // Ordinal, case-sensitive test for the second argument inside the first.
            if (!Params[0].Contains(Params[1]))
                return 0.ToString();
            return 1.ToString();
        }
        public static string STR_MATCH(params string[] Params) {
            // The second argument is a regular expression built on each call; it matches anywhere
            // in the first unless anchored.
            var ForMatch = new Regex(Params[1]);
            if (!ForMatch.IsMatch(Params[0]))
                return 0.ToString();
            return 1.ToString();
        }
    }
}
