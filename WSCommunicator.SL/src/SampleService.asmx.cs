/*
 * Serves a fixed set of two people through an ASMX web service: the full records, their first
 * names, an age lookup and an address lookup. Each lookup repeats the name pairs and values used
 * in GetAllPersons rather than reading them from one shared source, so changing a person means
 * editing every method by hand. Person and Address are structs whose properties only pass through
 * to private fields, and the service returns them as results.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Collections.Generic;

namespace WSCommunicator.SL
{
    /// <summary>
    /// ScriptService lets browser script call these methods through ASP.NET AJAX as well as through
    /// SOAP.
    /// </summary>
    [WebService(Namespace = "http://sampleservice.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class SampleService : System.Web.Services.WebService
    {

        [WebMethod]
        public List<Person> GetAllPersons()
        {
            // The list is built anew on each call, so callers never share or change one another's
            // copy.
            List<Person> lPersons = new List<Person>();

            // person 1
            Person lPerson = new Person();
            lPerson.Name = "John";
            lPerson.Surname = "Rabbit";
            lPerson.Sex = "M";
            lPerson.Age = 30;

            // Person is a struct, so Add stores a copy, and giving lPerson a new value afterwards
            // leaves the first entry unchanged.
            lPersons.Add(lPerson);

            // person 2
            lPerson = new Person();
            lPerson.Name = "Rory";
            lPerson.Surname = "Gallagher";
            lPerson.Sex = "M";
            lPerson.Age = 29;

            lPersons.Add(lPerson);

            return lPersons;
        }

        /// <summary>
        /// The names here match the Name values in GetAllPersons by hand, not by reading them from
        /// it.
        /// </summary>
        [WebMethod]
        public List<string> GetAllPersonsNames()
        {
            List<string> lNames = new List<string>();

            lNames.Add("John");
            lNames.Add("Rory");

            return lNames;
        }

        [WebMethod]
        public int GetPersonsAge(string name, string surname)
        {
            // An unknown pair falls through both checks and yields 0, which callers cannot tell
            // apart from a real age of 0.
            int lAge = 0;

            // String == is an ordinal, case-sensitive comparison, so a differently cased name or a
            // null finds no match.
            if ((name == "John") && (surname == "Rabbit"))
            {
                lAge = 30;
            }
            else if ((name == "Rory") && (surname == "Gallagher"))
            {
                lAge = 29;
            }

            return lAge;
        }

        [WebMethod]
        public Address FindPersonsAdress(string name, string surname)
        {
            // Address is a struct, so when neither pair matches this default value is returned
            // with every field null, never a null reference.
            Address lAddress = new Address();

            if ((name == "John" && surname == "Rabbit"))
            {
                // Only Town and Country are set, so Road, Number and Region stay null in every
                // result.
                Address lTexasAddress = new Address();

                lTexasAddress.Town = "Houston";
                lTexasAddress.Country = "US";

                lAddress = lTexasAddress;
            }
            else if ((name == "Rory") && (surname == "Gallagher"))
            {
                Address lIrelandAddress = new Address();

                lIrelandAddress.Town = "Ballyshannon";
                lIrelandAddress.Country = "Ireland";

                lAddress = lIrelandAddress;
            }
            
            return lAddress; 
        }

    }

    public struct Person
    {
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Surname
        {
            get { return m_Surname; }
            set { m_Surname = value; }
        }

        public string Sex
        {
            get { return m_Sex; }
            set { m_Sex = value; }
        }

        public int Age
        {
            get { return m_Age; }
            set { m_Age = value; }
        }

        private String m_Name;
        private String m_Surname;
        private String m_Sex;
        private int m_Age;
    }

    /// <summary>
    /// All five fields are optional strings that start as null.
    /// </summary>
    public struct Address
    {
        public string Road
        {
            get { return m_Road; }
            set { m_Road = value; }
        }

        public string Number
        {
            get { return m_Number; }
            set { m_Number = value; }
        }

        public string Town
        {
            get { return m_Town; }
            set { m_Town = value; }
        }

        public string Region
        {
            get { return m_Region; }
            set { m_Region = value; }
        }

        public string Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }

        private string m_Road;
        private string m_Number;
        private string m_Town;
        private string m_Region;
        private string m_Country;
    }
}
