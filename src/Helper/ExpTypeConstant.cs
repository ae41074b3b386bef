/*
 * Numbers the expression kinds from Default 0 to ListCheck 8, with every value set explicitly.
 */
using System;
using System.Collections.Generic;

namespace PrileVex.AM.Rule.Helper
{
    public enum ExpTypeConstant
    {
        Default = 0,
        Boolean = 1,
        Number = 2,
        List = 3,
        FileQuery = 4,
        PZQuery = 5,
        KMHZQuery = 6,
        MXZQuery = 7,

        ListCheck = 8
    }
}
