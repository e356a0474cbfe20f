/*
 * Wraps one SQLite table over a connection supplied by the caller. Init copies the column
 * definitions, and CreateTable creates the file, table and optional index, then prepares a
 * reusable INSERT in the shared command field. Rows are written by Insert, by ParametrizedInsert,
 * or by BatchInsert, which gathers up to 500 rows into one INSERT...SELECT...UNION ALL statement.
 * Rows are read either through Select followed by IterateSelect or BatchIterateSelect, which share
 * the reader field, or through SetupParametrizedSelect followed by ParametrizedSelect.
 * SetupParametrizedSelect replaces the command, so ParametrizedInsert works only while the
 * prepared insert from CreateTable is still in place. Every method that checks for a null conn
 * opens it on demand if it is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    /// <summary>
    /// One column definition. The type picks the SQL type in CreateTable and decides how
    /// BatchInsert writes the value.
    /// </summary>
    public class EditsDatabaseColumn
    {
        public ColumnType type;
        public string name;

        public EditsDatabaseColumn()
        {
            this.type = ColumnType.String;
            this.name = "";
        }

        public EditsDatabaseColumn(string colName, ColumnType colType)
        {
            this.name = colName;
            this.type = colType;
        }
    }

    public class EditsDatabaseTable
    {
        /// <summary>
        /// Supplied through Init and never closed here. Close disposes only the reader and the
        /// command.
        /// </summary>
        public SQLiteConnection conn;
        /// <summary>
        /// Shared by Select, IterateSelect, BatchIterateSelect and ParametrizedSelect, so only one
        /// result set can be read at a time.
        /// </summary>
        private SQLiteDataReader reader;
        /// <summary>
        /// Holds either the prepared insert from CreateTable or the select from
        /// SetupParametrizedSelect, whichever was set last.
        /// </summary>
        private SQLiteCommand command;
        public string dbFileName;
        public string tableName;
        public List<EditsDatabaseColumn> columns;
        public List<List<string>> rows;
        private string indexName;
        private string indexColumn;
        /// <summary>
        /// SQL being built up by BatchInsert. insertCount counts the rows in it and stays between 0
        /// and 499 between calls.
        /// </summary>
        public string insertStatement;
        private int insertCount;
        private int selectCount;
        public int maxSelectCount;

        public EditsDatabaseTable()
        {
            this.conn = null;
            this.reader = null;
            this.tableName = "";
            this.columns = new List<EditsDatabaseColumn>();
            this.rows = new List<List<string>>();
            this.indexName = null;
            this.indexColumn = null;
            this.insertStatement = "";
            this.insertCount = 0;
            this.maxSelectCount = 100;
        }

        /// <summary>
        /// A null IndexName or IndexCol keeps the earlier value. Columns are copied and added to
        /// any that already exist.
        /// </summary>
        public void Init(SQLiteConnection initConnection, string filename, string name, List<EditsDatabaseColumn> colData, string IndexName, string IndexCol)
        {
            conn = initConnection;

            tableName = name;

            if (IndexName != null)
            {
                indexName = IndexName;
            }

            if (IndexCol != null)
            {
                indexColumn = IndexCol;
            }

            dbFileName = filename;

            foreach (EditsDatabaseColumn column in colData)
            {
                EditsDatabaseColumn copy = new EditsDatabaseColumn();
                copy.name = column.name;
                copy.type = column.type;
                columns.Add(copy);
            }
        }

        public void CreateTable()
        {
            // For columns id (Int) and name (String), this builds "CREATE TABLE IF NOT EXISTS t
            // (id INT, name TEXT);".
            string sql = String.Format("CREATE TABLE IF NOT EXISTS {0} (", tableName);

            string colType;
            foreach (EditsDatabaseColumn c in columns)
            {
                colType = "";

                if (c.type == ColumnType.Int)
                {
                    colType = "INT";
                }
                else if (c.type == ColumnType.String)
                {
                    colType = "TEXT";
                }

                sql += String.Format("{0} {1}", c.name, colType);
                // This is a reference comparison. Each column is a separate copy, so the separator
                // follows every column but the last.
                if (c != columns.Last())
                {
                    sql += ", ";
                }
            }

            sql += ");";

            // An existing file and table are kept as they are, because the statement uses IF NOT
            // EXISTS.
            if (!File.Exists(dbFileName))
            {
                SQLiteConnection.CreateFile(dbFileName);
            }

            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }

            StringBuilder query = new StringBuilder();
            query.Append(sql);

            using (SQLiteCommand createCommand = new SQLiteCommand(query.ToString(), this.conn))
            {
                createCommand.ExecuteNonQuery();
            }

            if (!String.IsNullOrEmpty(indexName))
            {
                string createIndexStatement = String.Format("CREATE INDEX IF NOT EXISTS {0} ON {1} ( {2} );", indexName, tableName, indexColumn);

                using (SQLiteCommand createIndex = new SQLiteCommand(createIndexStatement, this.conn))
                {
                    createIndex.ExecuteNonQuery();
                }
            }

            // For three columns the command text becomes "INSERT INTO t VALUES (@param0, @param1,
            // @param2)". Every parameter is typed as String and is filled by position in
            // ParametrizedInsert.
            command = new SQLiteCommand(this.conn);
            command.CommandType = System.Data.CommandType.Text;

            string parametrizedInsert = String.Format("INSERT INTO {0} VALUES (", tableName);

            for (int i = 0; i < columns.Count; i++)
            {
                string parameterName = "@param" + i;
                parametrizedInsert += parameterName;
                
                if (i != columns.Count - 1)
                {
                    parametrizedInsert += ", ";
                }
                command.Parameters.Add(parameterName, System.Data.DbType.String);
            }
             
            parametrizedInsert += ")";
            command.CommandText = parametrizedInsert;
        }

        public void ExecuteSQLStatement(String sqlStatement)
        {
            if (this.conn == null)
            {
                return;
            }

            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open(); 
            }
            using (var cmd = new SQLiteCommand(sqlStatement, this.conn))
            {
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // A failed statement is written to badsql.log in the working directory,
                    // overwriting any earlier entry, and is rethrown so that callers see the error.
                    using (var outfile = new StreamWriter("badsql.log"))
                    {
                        outfile.WriteLine(sqlStatement);
                        outfile.Close();
                    }
                    throw;
                }
            }
        }
        /// <summary>
        /// Builds and disposes a new command on each call. values must hold at least columns.Count
        /// entries, matched by index, and each one is bound as a string.
        /// </summary>
        public void Insert(List<string> values)
        {
            if (this.conn == null)
            {
                return;
            }

            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }

            string sql = String.Format("INSERT INTO {0} VALUES (", tableName);

            using (SQLiteCommand cmd = new SQLiteCommand(this.conn))
            {
                for (int i = 0; i < columns.Count; i++ )
                {
                    EditsDatabaseColumn c = columns[i];
                    string val = values[i];
                    string parameterName = "@value" + i;

                    if (c.type == ColumnType.Int || c.type == ColumnType.String)
                    {
                        sql += parameterName;
                        cmd.Parameters.AddWithValue(parameterName, val);
                    }

                    if (i != columns.Count - 1)
                    {
                        sql += ", ";
                    }
                }

                sql += ");";

                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Both branches bind the same string. On an INT column, SQLite's type affinity stores
        /// numeric text such as "42" as an integer.
        /// </summary>
        public void ParametrizedInsert(List<string> values)
        {
            if (this.conn == null)
            {
                return;
            }

            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }

            for (int i = 0; i < columns.Count; i++)
            {
                EditsDatabaseColumn c = columns[i];
                string val = values[i];

                if (c.type == ColumnType.Int)
                {
                    command.Parameters[i].Value = val;
                }
                else if (c.type == ColumnType.String)
                {
                    command.Parameters[i].Value = val;
                }
            }

            command.ExecuteNonQuery();
        }
        //Would be better to use prepared statements with parameterized queries, but this is easier.
        public void BatchInsert(List<string> values, bool flushStatement)
        {
            if (this.conn == null)
            {
                return;
            }

            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }
            
            // A flush call ignores values and sends whatever has been accumulated, if anything. It
            // must be called once after the last record, or up to 499 pending rows are lost.
            if (flushStatement)
            {
                if (this.insertCount > 0)
                {
                    this.ExecuteSQLStatement(this.insertStatement);
                }
                this.insertCount = 0;
                this.insertStatement = "";
                return;
            }

            //Go ahead and insert the first element with a select statement so that we can use a union select the next time around (SQLite only supports mass insert with selects)
            if (this.insertCount == 0)
            {
                insertStatement = String.Format("INSERT INTO {0} SELECT ", tableName);

                for (int i = 0; i < columns.Count; i++)
                {
                    EditsDatabaseColumn c = columns[i];
                    string val = values[i];

                    if (c.type == ColumnType.Int)
                    {

                        // Int values are placed into the SQL text unquoted, exactly as given.
                        insertStatement += val;
                    }
                    else if (c.type == ColumnType.String)
                    {
                        // Single quotes are doubled, so O'Neil becomes 'O''Neil'. A null string
                        // becomes ''.
                        insertStatement = insertStatement + "'" + (val ?? "").Replace("'", "''") + "'";
                    }

                    insertStatement += String.Format(" as {0}", c.name);

                    if (i != columns.Count - 1)
                    {
                        insertStatement += ", ";
                    }
                }

                this.insertCount++;
            }
            else
            {

                // UNION ALL, unlike UNION, keeps duplicate rows within one batch, so identical
                // records in the same 500 are each stored.
                string union = " UNION ALL SELECT ";
                for (int i = 0; i < columns.Count; i++)
                {
                    EditsDatabaseColumn c = columns[i];
                    string val = values[i];

                    if (c.type == ColumnType.Int)
                    {

                        union += val;
                    }
                    else if (c.type == ColumnType.String)
                    {
                        union = union + "'" + (val ?? "").Replace("'", "''") + "'";
                    }

                    if (i != columns.Count - 1)
                    {
                        union += ", ";
                    }
                }

                insertStatement += union;

                this.insertCount++;
            }

            // The call that adds the 500th row sends the statement and starts a fresh batch.
            if (this.insertCount == 500)
            {
                this.ExecuteSQLStatement(insertStatement);
                this.insertCount = 0;
                this.insertStatement = "";
            }
        }

        /// <summary>
        /// sqlStatementFinisher is placed after the table name, so "WHERE x = 1 ORDER BY y" gives
        /// "SELECT * from t WHERE x = 1 ORDER BY y;".
        /// </summary>
        public void Select(String sqlStatementFinisher)
        {
            if (this.conn == null)
            {
                return;
            }

            //Build a select query string based upon the current table data
            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }

            string sql = String.Format("SELECT * from {0} {1};", this.tableName, sqlStatementFinisher);

            using (SQLiteCommand cmd = new SQLiteCommand(sql, this.conn))
            {
                // The reader stays open after the command is disposed and is consumed by
                // IterateSelect or BatchIterateSelect. A reader left by an earlier select is
                // disposed first.
                if (this.reader != null)
                {
                    this.reader.Dispose();
                }
                this.reader = cmd.ExecuteReader();
            } 
        }

        public void SetupParametrizedSelect(string sqlStatement, string paramName)
        {
            if (this.conn == null)
            {
                return;
            }

            //Build a select query string based upon the current table data
            if (this.conn.State != System.Data.ConnectionState.Open)
            {
                this.conn.Open();
            }

            string sql = "select ";

            int i;
            for (i = 0; i < columns.Count - 1; i++)
            {
                sql += String.Format("[{0}],", columns[i].name);
            }

            sql += String.Format("[{0}]", columns[columns.Count - 1].name);

            sql += " from " + tableName + " " + sqlStatement;

            if (this.command != null)
            {
                this.command.Dispose();
            }


            command = new SQLiteCommand(this.conn);
            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = sql;
            command.Parameters.Add(paramName, System.Data.DbType.String);
        }

        /// <summary>
        /// SetupParametrizedSelect must run first. Every matching row is read into results, and the
        /// reader is disposed when the using block ends. A DBNull value becomes an empty string
        /// through ToString, and the method returns true even when no row matches.
        /// </summary>
        public bool ParametrizedSelect(string paramName, string paramValue, ref List<List<string>> results)
        {
            command.Parameters[paramName].Value = paramValue;

            results.Clear();

            using (this.reader = command.ExecuteReader())
            {
                //Convert all the row/column data returned from the search into objects in our list and return it
                while (this.reader.Read())
                {
                    List<string> row = new List<string>();
                    foreach (EditsDatabaseColumn c in columns)
                    {
                        object val = this.reader[c.name];
                        row.Add(val.ToString());
                    }

                    results.Add(row);
                }
            }

            return true;
        }

        //Iterative search reads one row returned by the search per loop
        public bool IterateSelect(ref List<string> results)
        {
            results.Clear();

            if (this.reader == null)
            {
                return false;
            }

            if (this.reader.Read())
            {
                foreach (EditsDatabaseColumn c in columns)
                {
                    object val = this.reader[c.name];
                    results.Add(val.ToString());
                }
            }
            else
            {
                this.reader.Close();
                this.reader = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Select must run first. Up to 1000 rows are returned per call: 2500 rows give true
        /// (1000), true (1000), then false (500). Callers should process results even on false.
        /// Unlike IterateSelect, this method leaves the reader open at the end.
        /// </summary>
        public bool BatchIterateSelect(ref List<List<string>> results)
        {
            this.selectCount = 0;

            int selLimit = 1000;

            results.Clear();
            while (this.reader.Read())
            {
                List<string> row = new List<String>();

                foreach (EditsDatabaseColumn c in columns)
                {
                    object val = this.reader[c.name];
                    row.Add(val.ToString());
                }

                results.Add(row);
                this.selectCount++;

                if (this.selectCount == selLimit)
                {
                    //Return true if we exceed the number of records to return (we haven't gotten them all yet)
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fields are not set to null, so a later Select disposes the reader again before replacing
        /// it.
        /// </summary>
        public void Close()
        {
            if (this.reader != null)
            {
                this.reader.Dispose();
            }

            if (command != null)
            {
                this.command.Dispose();
            }
        }

        public int numColumns()
        {
            return columns.Count;
        }

        public int numRows()
        {
            return rows.Count;
        }
    }
}
