using System.Text.RegularExpressions;

namespace MWLib
{
    /// <summary>
    /// Predicate for finding script lines: a line matches when it contains the tag.
    /// </summary>
    public class stringMatcher
    {
        private string tag;

        public stringMatcher(string tag)
        {
            this.tag = tag;
        }

        public bool Match(string line)
        {
            return line.Contains(tag);
        }
    }

    /// <summary>
    /// Predicate for finding script lines: a line matches when the regular expression matches
    /// anywhere in it.
    /// </summary>
    public class regexMatcher
    {
        private string pattern;

        public regexMatcher(string pattern)
        {
            this.pattern = pattern;
        }

        public bool Match(string line)
        {
            return Regex.IsMatch(line, pattern);
        }
    }
}
