// Stand-in for IBM's i Access .NET provider (IBM.Data.DB2.iSeries) and the IBM i behind it.
// Only the members the service calls. The IBM i's user file is a text file of "customer,password"
// lines, named by DataSource in the connection string and found beside the program.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace IBM.Data.DB2.iSeries
{
    public enum iDB2DbType { iDB2Char }

    public class iDB2Exception : Exception
    {
        public iDB2Exception(string message) : base(message) { }
    }

    public class iDB2Connection
    {
        readonly string dataSource;
        internal string[][] Users;
        internal string Environment;

        /// <summary>
        /// Only DataSource is read from the connection string. The real provider also signs on with
        /// the UserID and Password keywords, which this stub ignores.
        /// </summary>
        public iDB2Connection(string connectionString)
        {
            dataSource = connectionString.Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p[0].Trim().Equals("DataSource", StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim()).FirstOrDefault();
        }

        public void Open()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataSource ?? "");
            if (dataSource == null || !File.Exists(path))
                throw new iDB2Exception("The system " + dataSource + " can not be reached.");
            Users = File.ReadAllLines(path).Where(l => l.Contains(",")).Select(l => l.Split(',')).ToArray();
        }

        public void Close()
        {
            Users = null;
            Environment = null;
        }
    }

    public class iDB2Parameter
    {
        public string ParameterName;
        public ParameterDirection Direction;
        public object Value;
    }

    public class iDB2ParameterCollection
    {
        readonly List<iDB2Parameter> items = new List<iDB2Parameter>();

        /// <summary>
        /// The type and size are ignored here, while the real provider sets them on the new
        /// parameter.
        /// </summary>
        public iDB2Parameter Add(string parameterName, iDB2DbType type, int size)
        {
            var parameter = new iDB2Parameter { ParameterName = parameterName };
            items.Add(parameter);
            return parameter;
        }

        public iDB2Parameter this[string parameterName]
        {
            get { return items.First(p => p.ParameterName == parameterName); }
        }
    }

    public class iDB2Command
    {
        readonly string commandText;

        public iDB2Command(string commandText)
        {
            this.commandText = commandText;
        }

        public iDB2Connection Connection { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public iDB2ParameterCollection Parameters { get; } = new iDB2ParameterCollection();

        public int ExecuteNonQuery()
        {
            if (Connection == null || Connection.Users == null)
                throw new iDB2Exception("The connection is not open.");
            if (CommandType == CommandType.StoredProcedure)
                return CallProcedure();

            // QCMDEXC runs a CL command whose length is given as its second argument.
            Match call = Regex.Match(commandText, @"^\s*CALL\s+QSYS\.QCMDEXC\s*\(\s*'((?:[^']|'')*)'\s*,\s*([0-9.]+)\s*\)\s*$", RegexOptions.IgnoreCase);
            if (!call.Success)
                throw new iDB2Exception("SQL0104: statement not valid: " + commandText);
            string command = call.Groups[1].Value.Replace("''", "'");
            if (decimal.Parse(call.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) != command.Length)
                throw new iDB2Exception("CPF0006: errors occurred in command " + command);
            Match program = Regex.Match(command, @"^\s*call\s+QGPL/WASC000\s+Parm\('([^']*)'\)\s*$", RegexOptions.IgnoreCase);
            if (!program.Success)
                throw new iDB2Exception("CPD0030: command not found: " + command);
            Connection.Environment = program.Groups[1].Value;
            return 0;
        }

        int CallProcedure()
        {
            if (commandText.StartsWith(".") || !commandText.EndsWith(".PROMOUSERR", StringComparison.OrdinalIgnoreCase))
                throw new iDB2Exception("SQL0204: " + commandText + " not found.");
            if (Connection.Environment == null)
                throw new iDB2Exception("PROMOUSERR: environment not set; WASC000 has not run.");
            string customer = Convert.ToString(Parameters["@CUSTOMER"].Value).TrimEnd();
            string password = Convert.ToString(Parameters["@PASSWORD"].Value).TrimEnd();
            string[] user = Connection.Users.FirstOrDefault(u => u[0].TrimEnd() == customer);
            Parameters["@STATUS"].Value = user == null ? "100" : user[1].TrimEnd() == password ? "005" : "105";
            return -1;
        }
    }
}
