/*
 * Resolves operator names to DeleOperator delegates by looking up public static methods of that
 * name on a list of definer types, and caches each delegate by name. The types given to the
 * constructor are searched in order before the built-in Operators type, so a method of the same
 * name on one of them takes precedence. GetAvailableOperatorNames lists the methods that fit the
 * DeleOperator signature.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace GARNELIO.App.Expression.Hyper
{
    public class OperatorFactory
    {
        public OperatorFactory(params Type[] OpDefiners)
        {
            Cache = new Dictionary<string, DeleOperator>();
            this.OpDefiners = new List<Type>();
            this.OpDefiners.AddRange(OpDefiners);
            this.OpDefiners.Add(typeof(Operators));
        }
        
        public DeleOperator GenerateOperatorObject(string OpName)
        {
            // A cached delegate is returned without searching again until Clear empties the cache.
            if (Cache.ContainsKey(OpName))
                return Cache[OpName];

            DeleOperator OperatorObject = null;
            
            foreach (Type Definer in OpDefiners)
            {
                // The lookup is case-sensitive. Overloads of the name make GetMethod throw
                // AmbiguousMatchException, and a method whose signature does not fit makes
                // CreateDelegate throw rather than moving on to later definers.
                MethodInfo OpInfo = Definer.GetMethod(OpName,
                    BindingFlags.Static | BindingFlags.Public);

                if (OpInfo != null)
                {
                    OperatorObject =
                        Delegate.CreateDelegate(typeof(DeleOperator), OpInfo) as DeleOperator;
                    break;
                }
            }

            if (OperatorObject == null)
                throw new ExpressionException(String.Format("Cannot locate the method {0}.", OpName));
            else
            {
                Cache.Add(OpName, OperatorObject);
                return OperatorObject;
            }
        }

        public void Clear()
        {
            Cache.Clear();
        }

        public string[] GetAvailableOperatorNames()
        {
            List<string> OptNames = new List<string>();
            foreach (var Definer in OpDefiners)
            {
                var Methods = Definer.GetMethods(BindingFlags.Static | BindingFlags.Public);

                foreach (var method in Methods)
                {
                    // A method is listed only if a DeleOperator can be created from it, and a name
                    // defined on several definers appears once for each of them.
                    try
                    {
                        Delegate.CreateDelegate(typeof(DeleOperator), method);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    OptNames.Add(method.Name);
                }
            }

            return OptNames.ToArray();
        }

        private List<Type> OpDefiners;
        private Dictionary<string, DeleOperator> Cache;
    }
}
