/*
 * Integration tests start the sample web service through a bash script, wait until it answers,
 * then post JSON and SOAP requests and check the raw responses. xUnit builds one Host for the
 * whole class, and its Dispose runs after the last test. JSON calls go to Url plus "/method",
 * while SOAP posts go to Url itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace DataTransfer.Tests
{
    public class SampleServiceTests : IClassFixture<SampleServiceTests.Host>
    {
        private const string Url = "http://127.0.0.1:8080/SampleService.asmx";

        /// <summary>Runs the service's start script for the tests of this class.</summary>
        public class Host : IDisposable
        {
            /// <summary>
            /// The process starts as the field initialises, before the constructor polls. The
            /// script path is five directories above the test binaries.
            /// </summary>
            private readonly Process script = Process.Start(new ProcessStartInfo("bash", Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory, "../../../../../WSCommunicator.SL/start.sh")) { UseShellExecute = false });

            /// <summary>
            /// The exception filter retries only while i &lt; 60, so up to 60 one-second waits; the
            /// next WebException escapes and fails the fixture.
            /// </summary>
            public Host()
            {
                // The first answer waits for the site to start and compile the page.
                for (int i = 0; ; i++)
                    try { new WebClient().DownloadString(Url + "?WSDL"); break; }
                    catch (WebException) when (i < 60) { Thread.Sleep(1000); }
            }

            public void Dispose()
            {
                // This waits for the kill command itself, then the next line waits for the script
                // to end.
                Process.Start("kill", "-TERM " + script.Id).WaitForExit();
                script.WaitForExit();
            }
        }

        private static string Post(string address, string contentType, string body)
        {
            using (WebClient client = new WebClient())
            {
                // This content type decides whether the request is handled as JSON or as SOAP.
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                return client.UploadString(address, body);
            }
        }

        private static string Json(string method, string body)
        {
            return Post(Url + "/" + method, "application/json; charset=utf-8", body);
        }

        [Fact]
        public void GetAllPersons_AnswersBothPersons()
        {
            // The comparison is exact, so property order and spacing must match.
            Assert.Equal("{\"d\":[{\"Name\":\"John\",\"Surname\":\"Rabbit\",\"Sex\":\"M\",\"Age\":30},{\"Name\":\"Rory\",\"Surname\":\"Gallagher\",\"Sex\":\"M\",\"Age\":29}]}",
                Json("GetAllPersons", "{}"));
        }

        [Fact]
        public void GetAllPersonsNames_AnswersTheNames()
        {
            Assert.Equal("{\"d\":[\"John\",\"Rory\"]}", Json("GetAllPersonsNames", "{}"));
        }

        [Fact]
        public void GetPersonsAge_AnswersOverJsonAndSoapAndZeroForAnyOtherPair()
        {
            Assert.Equal("{\"d\":30}", Json("GetPersonsAge", "{\"name\":\"John\",\"surname\":\"Rabbit\"}"));
            // Lowercase "john" yields 0, so matching is case-sensitive.
            Assert.Equal("{\"d\":0}", Json("GetPersonsAge", "{\"name\":\"john\",\"surname\":\"Rabbit\"}"));
            Assert.Contains("<GetPersonsAgeResult>29</GetPersonsAgeResult>", Post(Url, "text/xml; charset=utf-8",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<GetPersonsAge xmlns=\"http://sampleservice.org/\"><name>Rory</name><surname>Gallagher</surname></GetPersonsAge></soap:Body></soap:Envelope>"));
        }

        [Fact]
        public void FindPersonsAdress_AnswersTheTownAndNullsForAnyOtherPair()
        {
            Assert.Equal("{\"d\":{\"Road\":null,\"Number\":null,\"Town\":\"Ballyshannon\",\"Region\":null,\"Country\":\"Ireland\"}}",
                Json("FindPersonsAdress", "{\"name\":\"Rory\",\"surname\":\"Gallagher\"}"));
            // A pair that doesn't match still returns an object, with every field null.
            Assert.Equal("{\"d\":{\"Road\":null,\"Number\":null,\"Town\":null,\"Region\":null,\"Country\":null}}",
                Json("FindPersonsAdress", "{\"name\":\"Rory\",\"surname\":\"Rabbit\"}"));
        }
    }
}
