/*
 * Holds a host, company database, user details and company name. Each property reads and writes
 * its own private field with no checks or conversion, so a value reads back exactly as it was set.
 * The string fields start null and UserCode starts at 0 until assigned. Nothing in this class
 * validates the values or ties them to each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PrileVex.AM.Models;

namespace PrileVex.AM.Rule.Helper
{
    public class FmisSetFetchParam
    { 
        /// <summary>
        /// 主机名
        /// </summary>
        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// 账套名
        /// </summary>
        public String CurrentCompanyDB
        {
            get { return currentCompanyDB; }
            set { currentCompanyDB = value; }
        }

        /// <summary>
        /// 人员mark
        /// </summary>
        public String UserChar
        {
            get { return userChar; }
            set { userChar = value; }
        }
        /// <summary>
        /// 人员代码
        /// </summary>
        public Int32 UserCode
        {
            get { return userCode; }
            set { userCode = value; }
        }
        /// <summary>
        /// 人员名称
        /// </summary>
        public String UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public String CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }
       
        /// <summary>
        /// Backing fields, one per property above; only those accessors use them.
        /// </summary>
        private String host;
        private String currentCompanyDB;
        private String userChar;
        private Int32 userCode;
        private String userName;
        private String companyName;
    }
}
