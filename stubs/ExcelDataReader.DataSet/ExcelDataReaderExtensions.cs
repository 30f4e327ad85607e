// Stand-in for the ExcelDataReader.DataSet package, which the package registry here does not serve.
// It holds only the members ImportProducts calls: AsDataSet turns every sheet of the reader into a
// DataTable, taking the first row as column names when UseHeaderRow is set.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            DataSet result = new DataSet();
            self.Reset();
            do
            {
                ExcelDataTableConfiguration tableConfiguration = configuration?.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                DataTable table = new DataTable(self.Name);
                for (int i = 0; i < self.FieldCount; i++)
                    table.Columns.Add();

                bool headerPending = tableConfiguration.UseHeaderRow;
                while (self.Read())
                {
                    object[] values = new object[self.FieldCount];
                    bool empty = true;
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = self.GetValue(i) ?? DBNull.Value;
                        empty &= values[i] == DBNull.Value || string.IsNullOrWhiteSpace(values[i].ToString());
                    }

                    // Rows with no value at all (formatted but unused cells) are left out.
                    if (empty)
                        continue;

                    if (headerPending)
                    {
                        headerPending = false;
                        for (int i = 0; i < values.Length; i++)
                        {
                            string name = values[i]?.ToString().Trim();
                            if (!string.IsNullOrEmpty(name) && !table.Columns.Contains(name))
                                table.Columns[i].ColumnName = name;
                        }
                        continue;
                    }

                    table.Rows.Add(values);
                }

                result.Tables.Add(table);
            }
            while (self.NextResult());

            return result;
        }
    }
}
