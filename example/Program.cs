using System;
using System.Collections.Generic;
using System.Linq;
using Dapper.Contrib.Extensions;

namespace BackEnd.Example
{
    /// <summary>
    /// A row class as a caller would mark it.
    /// </summary>
    public class Customer
    {
        [Ignore(IgnoreType.Insert)]
        public int Id { get; set; }

        [Column("customer_name")]
        public string Name { get; set; }

        public string City { get; set; }

        [Column("visit_count")]
        public int Visits;
    }

    /// <summary>
    /// Does a caller's part: wraps each property and field of Customer, reads its marks, prints them
    /// and fills a Customer from a row keyed by column name.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var members = typeof(Customer).GetProperties().Select(property => new MyMemberInfo { PropertyInfo = property })
                .Concat(typeof(Customer).GetFields().Select(field => new MyMemberInfo { FieldInfo = field }))
                .ToList();

            foreach (var member in members)
            {
                var ignore = member.GetCustomAttributes(typeof(IgnoreAttribute), true).Cast<IgnoreAttribute>().FirstOrDefault();
                var column = member.GetCustomAttributes(typeof(ColumnAttribute), true).Cast<ColumnAttribute>().FirstOrDefault();

                // IgnoreType defaults to All, so GetIgnore is asked only when the member is marked.
                member.IsIgnore = ignore != null;
                if (ignore != null)
                    member.IgnoreType = ignore.Type;
                member.Column = column != null ? column.Name : member.Name;

                Console.WriteLine("{0} ({1}) column {2}: ignored for select {3}, insert {4}, update {5}",
                    member.Name, member.MemberType, member.Column,
                    IsIgnored(member, IgnoreType.Select), IsIgnored(member, IgnoreType.Insert), IsIgnored(member, IgnoreType.Update));
            }

            var row = new Dictionary<string, object>
            {
                { "Id", 7 },
                { "customer_name", "Ada" },
                { "City", "London" },
                { "visit_count", 3 },
            };
            var customer = new Customer();
            foreach (var member in members.Where(member => !IsIgnored(member, IgnoreType.Select)))
                member.SetValue(customer, row[member.Column]);

            Console.WriteLine("Customer: Id {0}, Name {1}, City {2}, Visits {3}",
                customer.Id, customer.Name, customer.City, customer.Visits);
        }

        private static bool IsIgnored(MyMemberInfo member, IgnoreType operation)
        {
            return member.IsIgnore && member.GetIgnore(operation);
        }
    }
}
