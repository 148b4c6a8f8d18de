/*
 * Issues increasing integer numbers per key from a counter table. GetNextValue reads the key's
 * stored value through DB, then either inserts a row for a new key or adds Increase to the
 * existing value, and returns the new value. The constructor sets default table and column names
 * and a step of 1, and the properties can change them before use. DB has no default and must be
 * set before GetNextValue is called.
 */
namespace Velvetro.DataAccess.Common
{
    using System;
    using System.Data;

    public class DBMaxCode
    {
        private DbUtility db;
        private string tableName;
        private string signField;
        private string valueField;
        private int increase;
        /// <summary>
        /// Static, so every instance in the process shares this one lock, whichever table or key it
        /// uses.
        /// </summary>
        private static readonly object nextValueLock = new object();

        public DBMaxCode()
        {
            // These defaults describe the counter table's layout; assign other names before
            // calling GetNextValue to use a different table.
            this.TableName = "TMaxRecord";
            this.SignField = "FName";
            this.ValueField = "FMaxValue";
            this.Increase = 1;
        }

        public DbUtility DB
        {
            get
            {
                return this.db;
            }
            set
            {
                this.db = value;
            }
        }

        public string TableName
        {
            get
            {
                return this.tableName;
            }
            set
            {
                this.tableName = value;
            }
        }

        public string SignField
        {
            get
            {
                return this.signField;
            }
            set
            {
                this.signField = value;
            }
        }

        public string ValueField
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        public int Increase
        {
            get
            {
                return this.increase;
            }
            set
            {
                this.increase = value;
            }
        }

        public int GetNextValue(string signFieldValue)
        {
            // Doubling single quotes keeps the key inside its SQL string literal, so O'Neil is
            // sent as O''Neil.
            string escapedValue = signFieldValue == null ? null : signFieldValue.Replace("'", "''");
            // One caller at a time reads and advances the stored value, so no number is issued twice.
            lock (nextValueLock)
            {
                string cmdText = string.Format("select {0} from {1} where {2}='{3}'", this.ValueField, this.TableName, this.SignField, escapedValue);
                object currentValue = this.DB.ExecuteScalar(cmdText, null, CommandType.Text);
                // Stays 0 when no row exists, so a new key's first returned value equals Increase.
                int result = 0;
                if (currentValue == null)
                {
                    // The key's new row starts at the first number issued, Increase.
                    cmdText = string.Format("insert into {0}({1},{2}) values('{3}',{4})", this.TableName, this.SignField, this.ValueField, escapedValue, this.Increase);
                    this.DB.ExecuteNonQuery(cmdText, null, CommandType.Text);
                }
                else
                {
                    result = Convert.ToInt32(currentValue);
                    cmdText = string.Format("update {0} set {1}={1}+{2} where {3}='{4}'", this.TableName, this.ValueField, this.Increase, this.SignField, escapedValue);
                    this.DB.ExecuteNonQuery(cmdText, null, CommandType.Text);
                }
                // With Increase 1, a stored 5 is updated to 6 and 6 is returned, matching the
                // value stored after the update.
                return result + this.Increase;
            }
        }
    }
}
