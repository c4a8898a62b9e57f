// Stands in for Microsoft.Spark, which no registry here serves: each DataFrame is a SQL query that DuckDB runs.
using System;
using System.Collections.Generic;
using System.Linq;
using DuckDB.NET.Data;

namespace Microsoft.Spark.Sql
{
    public class SparkSession
    {
        internal static readonly DuckDBConnection Db = new("DataSource=:memory:");
        public static Builder Builder() => new();
        public DataFrameReader Read() => new();
        public void Stop() => Db.Close();
    }

    public class Builder
    {
        public SparkSession GetOrCreate()
        {
            SparkSession.Db.Open();
            return new SparkSession();
        }
    }

    public class DataFrameReader
    {
        private bool _inferSchema;

        public DataFrameReader Option(string key, bool value)
        {
            // Only inferSchema is kept; any other key, such as header, is ignored here, whereas
            // Spark applies it.
            if (key == "inferSchema") _inferSchema = value;
            return this;
        }

        public DataFrame Csv(string path) =>
            new DataFrame($"SELECT * FROM read_csv('{path}', header = false, all_varchar = {!_inferSchema})");
    }

    public class DataFrame(string sql)
    {
        public DataFrame ToDF(params string[] names) => new DataFrame($"SELECT * FROM ({sql}) AS t({string.Join(", ", names)})");
        public DataFrame Drop(params string[] names) => new DataFrame($"SELECT * EXCLUDE ({string.Join(", ", names)}) FROM ({sql})");
        public DataFrame Where(string condition) => new DataFrame($"SELECT * FROM ({sql}) WHERE {condition}");
        public DataFrame Filter(Column condition) => Where($"{condition}");
        public DataFrame Select(params string[] names) => Select(names.Select(Col).ToArray());
        public DataFrame Select(params Column[] columns) => new DataFrame($"SELECT {string.Join<Column>(", ", columns)} FROM ({sql})");
        public Column Col(string name) => new Column(name);
        public Column this[string name] => Col(name);
        public long Count() => Convert.ToInt64(Query($"SELECT count(*) FROM ({sql})")[1][0]);
        public IEnumerable<Row> Collect() => Query(sql).Skip(1).Select(values => new Row(values));

        public void PrintSchema()
        {
            Console.WriteLine("root");
            // Prints DuckDB type names such as VARCHAR, without the nullable flag Spark shows.
            foreach (object[] column in Query($"DESCRIBE {sql}").Skip(1))
                Console.WriteLine($" |-- {column[0]}: {column[1]}");
        }

        public void Show(int numRows = 20, int truncate = 20, bool vertical = false)
        {
            // The vertical argument is ignored here, unlike Spark, which then prints one block per
            // row; truncate cuts at exactly that many characters, while Spark keeps three fewer
            // and appends three dots.
            foreach (object[] values in Query($"SELECT * FROM ({sql}) LIMIT {numRows}"))
                Console.WriteLine(string.Join(" | ", values.Select(v => $"{(v is DBNull ? "null" : v)}").Select(s => s.Length > truncate ? s[..truncate] : s)));
        }

        // The column names, then the values of each row.
        private static List<object[]> Query(string query)
        {
            using var command = SparkSession.Db.CreateCommand();
            command.CommandText = query;
            using var reader = command.ExecuteReader();
            var rows = new List<object[]> { Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray() };
            while (reader.Read())
            {
                rows.Add(new object[reader.FieldCount]);
                reader.GetValues(rows[^1]);
            }
            return rows;
        }
    }

    public class Column(string expression)
    {
        public Column Between(object lower, object upper) => new Column($"({this} BETWEEN {lower} AND {upper})");
        public static Column operator &(Column left, Column right) => new Column($"({left} AND {right})");
        public override string ToString() => expression;
    }

    public static class Functions
    {
        public static Column Sum(Column column) => new Column($"sum({column})");
    }

    public class Row(object[] values)
    {
        public T GetAs<T>(int index) => (T)values[index];
    }
}
