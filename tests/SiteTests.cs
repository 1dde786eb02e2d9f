/*
 * Runs xUnit tests against the live site, using one shared HttpClient that each test calls over
 * plain HTTP. Each test requests one page or service path and checks the reply. JSON replies go
 * through Json, which checks the status and content type before returning the body. Most tests
 * compare that body to an exact string, so the property order, the spacing and the null values
 * must all match.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace DP_JSON.Tests
{
    /// <summary>
    /// Speaks HTTP to the site that ./start serves on 127.0.0.1:8080.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// The exact body every successful write returns. Tests compare it character for character.
        /// </summary>
        private const String OK = "{\"Error\":null,\"Result\":\"OK\"}";
        /// <summary>
        /// Static, so all tests share one client. The trailing slash on BaseAddress makes relative
        /// paths like "Config.svc/Status" resolve under the site root.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        /// <summary>
        /// Checks the status and media type first, so a wrong reply fails on those before any body
        /// comparison. MediaType ignores a charset parameter.
        /// </summary>
        private static async Task<String> Json(HttpResponseMessage response)
        {
            Assert.Equal(200, (int)response.StatusCode);
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task MPFSGenListsTheFlashPlacement()
        {
            HttpResponseMessage response = await client.GetAsync("MPFSGen.aspx");
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            String text = await response.Content.ReadAsStringAsync();
            Assert.Contains("ROM ConfigBlock ROMConfig1 @0x18400=", text);
            Assert.Contains("ROM ConfigBlock ROMConfig2 @0x18800=", text);
            // The "\n" endings require the page to use LF line breaks, not CRLF.
            Assert.Contains("//  --ROM=default,-18400-1FFF7\n", text);
            Assert.Contains("\tROM uint8_t MPFS_Start[]  @0x18C00 = {DATACHUNK000000};\n", text);
            // Splitting on "{DATACHUNK" gives one more piece than there are matches, so
            // subtracting 2 counts the chunks other than MPFS_Start's: 29 matches give 30 pieces,
            // and 30 - 2 = 28, which is 0x1c, the last chunk's suffix.
            Assert.Equal(28, text.Split("{DATACHUNK").Length - 2);
            Assert.EndsWith("\tROM uint8_t MPFS_00001c[] @0x1FC00 = {DATACHUNK00001c};\n", text);
        }

        [Fact]
        public async Task ConfigStatusAnswersTheSampleSettingsUncached()
        {
            HttpResponseMessage response = await client.GetAsync("Config.svc/Status");
            JsonElement status = JsonDocument.Parse(await Json(response)).RootElement;
            Assert.Equal("192.168.1.100", status.GetProperty("IP_IP").GetString());
            Assert.Equal("255.255.255.0", status.GetProperty("IP_Mask").GetString());
            Assert.Equal("192.168.1.1", status.GetProperty("IP_Gateway").GetString());
            Assert.Equal("IO", status.GetProperty("PC_Mode").GetString());
            Assert.Equal(100, status.GetProperty("PC_ForceOffTime").GetInt32());
            Assert.Equal("1.00", status.GetProperty("Version").GetString());
            // Uptime varies, so only its sign is checked.
            Assert.True(status.GetProperty("UpTimeSec").GetInt32() > 0);
            // Both NoCache and NoStore must be set for the reply to count as uncached.
            Assert.True(response.Headers.CacheControl.NoCache);
            Assert.True(response.Headers.CacheControl.NoStore);
        }

        [Fact]
        public async Task IOGetAnswersTheSampleBits()
        {
            Assert.Equal("{\"DataIn\":166,\"DataOut\":106,\"Error\":null,\"Mode\":\"IO\"}", await Json(await client.GetAsync("IO.svc/Get")));
        }

        [Fact]
        public async Task PCGetAnswersOn()
        {
            Assert.Equal("{\"Error\":null,\"Mode\":\"PC\",\"Status\":\"ON\"}", await Json(await client.GetAsync("PC.svc/Get")));
        }

        [Theory]
        [InlineData("Config.svc/Reset")]
        [InlineData("PC.svc/Reset")]
        [InlineData("PC.svc/PowerON")]
        public async Task GetWritesAnswerOK(String path)
        {
            Assert.Equal(OK, await Json(await client.GetAsync(path)));
        }

        /// <summary>
        /// Each body carries all of the operation's parameters, but for Set without Mask.
        /// </summary>
        [Theory]
        [InlineData("Config.svc/WriteIP", "{\"IP\":\"10.0.0.2\",\"Mask\":\"255.0.0.0\",\"Gateway\":\"10.0.0.1\",\"DHCP\":1}")]
        [InlineData("Config.svc/WritePC", "{\"Mode\":\"PC\",\"StanbyMaxOff\":1,\"StanbyMaxOn\":2,\"PowerOffType\":\"SW\",\"ResetTime\":3,\"PowerSwTime\":4,\"ForceOffTime\":500}")]
        [InlineData("IO.svc/Set", "{\"Value\":5,\"Mask\":15}")]
        [InlineData("IO.svc/Set", "{\"Value\":5}")]
        [InlineData("PC.svc/PowerOFF", "{\"Force\":1}")]
        public async Task PostWritesAnswerOK(String path, String body)
        {
            // Each body is one JSON object whose properties name the operation's parameters.
            // WrappedBodyFormatter reads these in one pass and leaves absent ones, such as Mask,
            // at their defaults.
            Assert.Equal(OK, await Json(await client.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json"))));
        }
    }
}
