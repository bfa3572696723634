namespace Membership.Models
{
    /// <summary>One point of a pie, line or stacked chart; the charts read Name and Value by name.</summary>
    public class ChartDataModel
    {
        public ChartDataModel(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public double Value { get; set; }
    }

    /// <summary>One month's bar; the bar charts read both properties by name.</summary>
    public class BarChartSingleYearOfMembers
    {
        public string MonthName { get; set; }
        public double MonthlyNumberOfMembers { get; set; }
    }

    public class Person
    {
        public string Name { get; set; }
        public double Height { get; set; }
    }

    /// <summary>A row of the chart list; ChartCmdNumber says which chart the row opens.</summary>
    public class ChartSelection
    {
        public int ChartCmdNumber { get; set; }
        public string ChartSelectionText { get; set; }
        public string ChartTypeImage { get; set; }
    }
}
