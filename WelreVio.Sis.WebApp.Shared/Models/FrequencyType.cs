namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>Which week of the month a monthly pattern falls on (the Id of its frequency options).</summary>
public enum FrequencyType
{
    First = 1,
    Second = 2,
    Third = 3,
    Last = 4
}
