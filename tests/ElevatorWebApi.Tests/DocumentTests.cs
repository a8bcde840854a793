/*
 * Tests the document actions against three seeded rows whose upload times do not follow their Ids,
 * so a result ordered by time can be told apart from one ordered by Id.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class DocumentTests : ApiTest
    {
        public DocumentTests()
        {
            Sql(@"insert into Dt_Document (Id, Title, UploadTime) values
                  (1, 'Manual', '2026-12-01 09:00:00'), (2, 'Guide', '2026-12-03 09:00:00'), (3, 'Rules', '2026-12-02 09:00:00')");
        }

        [Fact]
        public void GetDocumentDetail_AnswersTheDocument()
        {
            Assert.Equal("Guide", (string)Rows("get_dtDocumentDetail", new { Id = "2" }).Single()["Title"]);
        }

        [Fact]
        public void GetDocument_AnswersTheNewestNum()
        {
            // num 2 must give the two newest: Guide (Dec 3), then Rules (Dec 2), leaving out
            // Manual.
            Assert.Equal(new[] { "Guide", "Rules" }, Rows("get_dtDocument", new { num = "2" }).Select(r => (string)r["Title"]));
        }

        [Fact]
        public void GetDocumentFilet_SavesTheFileInTheDocumentsFolder()
        {
            string target = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Documents", "manual.txt");
            // Deleting the file first keeps a copy left by an earlier run from passing the test.
            File.Delete(target);
            using (Serve())
                Post("api/Elevator/get_dtDocumentFilet", new { Id = "1", addressUrl = "http://127.0.0.1:18090/manual.txt", localName = "manual.txt" });
            // The echo server's body holds the asked path, so the saved file must contain
            // "/manual.txt".
            Assert.Contains("/manual.txt", File.ReadAllText(target));
        }
    }
}
