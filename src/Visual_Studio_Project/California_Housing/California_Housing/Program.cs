using System.Linq;
using Microsoft.Spark.Sql;

namespace California_Housing
{
    class Program
    {
        static void Main(string[] args)
        {
            // Using the Microsoft Spark library, get a Spark Session and read in the housing.csv data
            SparkSession spark = SparkSession
                                    .Builder()
                                    .GetOrCreate();

            DataFrame source_data = spark.Read()
                                    .Option("inferSchema", true)
                                    .Csv("housing.csv");

            // Add the column names to the DataFrame to make it easier to use
            DataFrame house_df = source_data.ToDF("longitude", 
                                                  "latitude", 
                                                  "housing_median_age", 
                                                  "total_rooms", 
                                                  "total_bedrooms", 
                                                  "population", 
                                                  "households", 
                                                  "median_income", 
                                                  "median_house_value", 
                                                  "ocean_proximity");
            house_df.PrintSchema();
            house_df.Show();

            // Drop the longitude and latitude columns
            DataFrame dropped_df = house_df.Drop("longitude", "latitude");
            // Show prints only the first 20 rows, and each Show or Count re-runs the query from
            // the CSV.
            dropped_df.Show();

            // How many properties are near the Bay Area?
            DataFrame bay_area_df = dropped_df.Where("ocean_proximity = 'NEAR BAY'");
            bay_area_df.Show();

            // Display the number of properties near the bay area in console output:
            System.Console.WriteLine($"There are {bay_area_df.Count()} properties near Bay Area");

            // How big is the population for this dataset?
            DataFrame total_population = dropped_df.Select(Functions.Sum(dropped_df.Col("population")));
            // An aggregate with no grouping yields exactly one row, so the first row's first field
            // holds the total.
            double tot_population = total_population.Collect().FirstOrDefault().GetAs<double>(0);
            System.Console.WriteLine($"Total population is: {tot_population}");

            // Use filter to show the value of median_house_value if the median_income is between 6.5 and 6.6 and the median_house_value is between 250k and 300k
            DataFrame filtered_data = dropped_df.Select("median_income", "median_house_value")
                .Filter(dropped_df["median_income"].Between(6.5, 6.6) & 
                        dropped_df["median_house_value"].Between(250000, 300000));
            filtered_data.Show();

            // Stop the Spark application
            spark.Stop();
        }
    }
}
