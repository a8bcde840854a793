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
            Assert.Equal(new[] { "Guide", "Rules" }, Rows("get_dtDocument", new { num = "2" }).Select(r => (string)r["Title"]));
        }

        [Fact]
        public void GetDocumentFilet_SavesTheFileAtTheAddress()
        {
            string source = Path.GetTempFileName(), target = Path.GetTempFileName();
            File.WriteAllText(source, "manual text");
            Post("api/Elevator/get_dtDocumentFilet", new { Id = "1", addressUrl = new System.Uri(source).AbsoluteUri, localName = target });
            Assert.Equal("manual text", File.ReadAllText(target));
            File.Delete(source);
            File.Delete(target);
        }
    }
}
