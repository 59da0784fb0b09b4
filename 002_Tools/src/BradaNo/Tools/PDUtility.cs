/*
 * Helpers that take a lambda and report a member's name and current value as text, plus Wrap
 * functions that fold a number back into a range.
 */
using System;
using System.Linq.Expressions;

namespace BradaNo.Tools {
    public static class PDUtility {
        #region Expressions
        /// <summary>
        /// Access variables in inspectors by passing a lambda expression to this method. 
        ///<para>
        /// Use predicates and add helpbox component or use debug class if you need to display values.
        /// </para>
        /// <para>
        /// Returns a string containing the name of the member followed by a colon,
        /// followed by the string value of the member converted using the overridden
        /// ToString method of the member.
        /// </para>
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetMemberString<T>(Expression<Func<T>> expression) {
            // The expression is used twice: read structurally for the name, then compiled and run
            // for the value. Example: () => speed with speed 3 gives "speed: 3".
            var memberName = GetMemberName(expression);
            var memberValue = GetMemberValue(expression);

            return string.Format("{0}: {1}", memberName, memberValue);
        }

        /// <summary>
        /// Returns a string containing the string value of the member converted using 
        /// the overridden ToString method of the member.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetMemberValue<T>(Expression<Func<T>> expression) {
            // The expression is compiled again on every call before it is invoked.
            return expression.Compile().Invoke().NullSafeToString();
        }

        /// <summary>
        /// Returns a string containing the name of the member.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetMemberName<T>(Expression<Func<T>> expression) {
            // Only a plain member access body such as () => obj.health gives a name; a method call
            // or arithmetic body returns the fixed fallback text instead.
            var memberExpression = expression.Body as MemberExpression;

            if (memberExpression != null) {
                return memberExpression.Member.Name;
            }

            return "Expression is not a MemberExpression";
        }
        #endregion

        /// <summary>
        /// The range is inclusive, with a period of max - min + 1. Example for 7 in [0,5]: the
        /// period is 6 and 7 % 6 = 1, so the result is 1, while -1 becomes 5. Adding the period
        /// before the second modulo keeps negative remainders in range.
        /// </summary>
        public static int Wrap(int value, int min, int max) {
            value -= min;
            max -= min - 1;
            value = ((value % max) + max) % max;
            value += min;
            return value;
        }

        /// <summary>
        /// The range is half-open, [min, max), with a period of max - min. Example: 7 in [0,5]
        /// gives 2, and 5 itself wraps to 0.
        /// </summary>
        public static float Wrap(float value, float min, float max) {
            value -= min;
            max -= min;
            value = ((value % max) + max) % max;
            value += min;
            return value;
        }
    }
}
