/*
 * Builds a two-level person and address graph, then reads, checks and rewrites its nested City
 * property through a dotted path. It then converts a string to a nullable int and a bool to
 * Visibility, catches a refused enum conversion, and prints a time span in hours, minutes and
 * seconds.
 */
using System;
using System.Windows;
using jSLCore.Client.Utility;
using jSLCore.Utility.Extensions;

public class Address { public string City { get; set; } }
public class Person { public Address Home { get; set; } }
public enum Color { Red, Green }

public static class Program
{
    public static void Main()
    {
        Person person = new Person { Home = new Address { City = "Moscow" } };
        Console.WriteLine("Home.City = " + person.GetProperty("Home.City"));
        Console.WriteLine("HasProperty Home.City: " + person.HasProperty("Home.City"));
        // Address has no Street member, so this prints False.
        Console.WriteLine("HasProperty Home.Street: " + person.HasProperty("Home.Street"));
        person.SetProperty("Home.City", "Kazan");
        Console.WriteLine("after SetProperty, Home.City = " + person.GetProperty("Home.City"));
        Console.WriteLine("\"5\" to int?: " + "5".CastOrConvert(typeof(int?)));
        Console.WriteLine("true to Visibility: " + true.CastOrConvert(typeof(Visibility)));
        // "Blue" is not a Color member, so the conversion throws SomethingInvalidException.
        try
        {
            "Blue".CastOrConvert(typeof(Color));
        }
        catch (SomethingInvalidException)
        {
            Console.WriteLine("\"Blue\" to Color: refused");
        }
        // The tests expect "1:05:07" for this span.
        Console.WriteLine("1 h 5 min 7 s: " + new TimeSpan(1, 5, 7).ToHHMMSS());
    }
}
