/*
 * Runs a compiled expression as an ordered list of steps over one shared table of named string
 * values. Each step reads inputs from the table or from quoted literals and writes a destination
 * name that later steps may read. Values set by one calculation stay in the table for the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARNELIO.App.Expression.Hyper {
    public sealed class Procedure {
        internal List<CalculationStep> Steps;

        private Dictionary<string, string> Variables;
        private List<string> UserVarsNames;

        internal Procedure() {
            Steps = new List<CalculationStep>();
            Variables = new Dictionary<string, string>();
            UserVarsNames = new List<string>();
            // Registered first, so the result slot takes index 0 and generated names start after
            // it.
            ResultVarName = "0_var";
            RegistVariable(ResultVarName);
        }

        internal string ResultVarName {
            get;
            private set;
        }


        public string[] GetUserVariables() {
            return UserVarsNames.ToArray();
        }
        public bool TrySetUserVariable(string Name,string Value) {
            if (UserVarsNames.Contains(Name)) {
                Variables[Name] = Value;
                return true;
            } else
                return false;
        }
        internal bool RegistUserVariable(string Name) {
            if (RegistVariable(Name)) {
                UserVarsNames.Add(Name);
                return true;
            } else
                return false;
        }

        private bool RegistVariable(string FreeName) {
            if (Variables.ContainsKey(FreeName))
                return false;
            else {
                Variables.Add(FreeName, "");
                return true;
            }
        }
        /// <summary>
        /// Counts up from the entry count until a name is free: with 3 entries it tries 3_var, then
        /// 4_var if that is taken.
        /// </summary>
        internal string RegistVariable() {
            int i = Variables.Count;
            string Name;
            do {
                Name = i + "_var";
                if(RegistVariable(Name))
                    return Name;
                i++;
            } while (true);
        }

        public string Calculate(Dictionary<string, string> VariablesValues) {
            foreach (var P in VariablesValues)
                Variables[P.Key] = P.Value;
            ExeCalculate();
            return Variables[ResultVarName];
        }
        public string Calculate(params string[] VariablesValues) {
            if (VariablesValues!=null) {
                // Values fill user variables in registration order; extra values are ignored and
                // unmatched variables keep their previous values.
                var Length=Math.Min(VariablesValues.Count(), UserVarsNames.Count);
                for (int i = 0; i < Length; i++)
                    Variables[UserVarsNames[i]] = VariablesValues[i];
            }
            ExeCalculate();
            return Variables[ResultVarName];
        }
        private void ExeCalculate() {
            foreach(var Step in Steps) {
                var PList = new string[Step.Params.Count()];
                for(int i = 0; i < Step.Params.Count(); i++) {
                    // A leading double quote marks a literal whose first and last characters are
                    // dropped, so "abc" passes abc; anything else names a variable.
                    if (Step.Params[i][0] == '"') {
                        PList[i] = Step.Params[i].Substring(1, Step.Params[i].Length - 2);
                    } else {
                        PList[i] = Variables[Step.Params[i]];
                    }
                }
                Variables[Step.Destination] = Step.Operator.Invoke(PList);
            }
            // With no steps, the first user variable, if any, is copied into the result slot.
            if (Steps.Count == 0) {
                if (UserVarsNames.Count > 0)
                    Variables[ResultVarName] = Variables[UserVarsNames[0]];
            }
        }
    }
}
