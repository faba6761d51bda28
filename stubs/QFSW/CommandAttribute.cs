// Stand-in for Quantum Console (QFSW.QC): the console command attribute, inert.
using System;

namespace QFSW.QC
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute()
        {
        }

        public CommandAttribute(string alias)
        {
        }
    }
}
