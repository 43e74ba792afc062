/*
 * Tests the disease catalogue, system codes, news, chat conversations and Zalo followers, each
 * through its repository over a database named "Catalogues". The constructor drops that database
 * before every test, and xUnit makes one instance per test, so counts and orderings such as a
 * total of 2 see only that test's documents. Diseases, users, channels and a text index are seeded
 * straight through DatabaseContext before the repository is used. Results that have no type the
 * tests name are read through JObject.FromObject by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.EmbedClass;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using MongoDB.Driver;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>The disease (ICD) and system code catalogues, news, chat messages and Zalo followers.</summary>
    [Collection("stack")]
    public class CatalogueTests
    {
        /// <summary>
        /// The database name is used twice, once for the settings and once for the drop, so the two
        /// must stay equal.
        /// </summary>
        private const string Db = "Catalogues";
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings(Db);
        private readonly DatabaseContext context = new DatabaseContext(Settings);

        /// <summary>
        /// Dropping the whole database per test removes documents left by earlier tests or runs.
        /// </summary>
        public CatalogueTests(Stack stack) => new MongoClient(Stack.Mongo).DropDatabase(Db);

        [Fact]
        public void Diseases_are_found_by_code_and_by_their_unsigned_name_once_it_is_filled()
        {
            // The ICD catalogue is imported into the collection; the repository only reads and fills it.
            var i10 = new Disease { Code = "I10", Name = "Tăng huyết áp vô căn", OriginalName = "Essential hypertension" };
            var i11 = new Disease { Code = "I11", Name = "Bệnh tim do tăng huyết áp", OriginalName = "Hypertensive heart disease" };
            var e11 = new Disease { Code = "E11", Name = "Đái tháo đường typ 2", OriginalName = "Type 2 diabetes" };
            context.Diseases.InsertMany(new[] { i10, i11, e11 });
            var repo = new DiseaseRepository(Settings);
            // Each result is serialized to JSON to read its Code. The codes are sorted, so the
            // asserts do not depend on the order results come back in.
            List<string> Codes(string keyword) => repo.GetListDisease(keyword).Select(d => (string)JObject.FromObject(d)["Code"]).OrderBy(c => c).ToList();

            // Filling NameNonUnicode strips the diacritics, for example "Đái tháo đường typ 2"
            // becomes "Dai thao duong typ 2"; the unaccented searches below depend on it.
            Assert.True(repo.UpdateNameNonUnicode());
            Assert.Equal("Dai thao duong typ 2", repo.GetById(e11.Id).NameNonUnicode);
            // Upper-case unaccented "TANG HUYET" matches both accented hypertension names.
            Assert.Equal(new[] { "I10", "I11" }, Codes("TANG HUYET"));
            // The English OriginalName is searched as well.
            Assert.Equal(new[] { "E11" }, Codes("diabetes"));
            // A lower-case code keyword finds E11, and its Id serializes as the ObjectId string.
            Assert.Equal(e11.Id.ToString(), (string)JObject.FromObject(Assert.Single(repo.GetListDisease("e11")))["Id"]);
            // GetByCode also ignores case, and it returns null for a code that is not present.
            Assert.Equal(e11.Id, repo.GetByCode("e11").Id);
            Assert.Equal(3, repo.GetAll().Count);
            Assert.Null(repo.GetByCode("Z99"));
            Assert.Null(repo.GetById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void System_codes_are_listed_newest_first_checked_for_clashes_and_hidden_once_deleted()
        {
            var repo = new SystemCodeRepository(Settings);
            var icd = new SystemCode { SysName = "ICD-10", SysCode = "ICD10", Description = "Bệnh tật" };
            var loinc = new SystemCode { SysName = "LOINC", SysCode = "LOINC" };
            Assert.True(repo.AddSystemCode(icd));
            Assert.True(repo.AddSystemCode(loinc));
            // Adding the same document again reports false on the duplicate _id.
            Assert.False(repo.AddSystemCode(loinc)); // the same document again: duplicate _id

            // GetAllSystemCode lists entries newest first: LOINC was added after ICD.
            Assert.Equal(new[] { loinc.Id, icd.Id }, repo.GetAllSystemCode().Select(c => c.Id));
            // An entry being edited does not clash with its own code or name, only with another's.
            Assert.Null(repo.GetSystemCodeByCode("ICD10", icd.Id));
            Assert.Equal(icd.Id, repo.GetSystemCodeByCode("ICD10", loinc.Id).Id);
            Assert.Null(repo.GetSystemCodeByName("LOINC", loinc.Id));
            Assert.Equal(loinc.Id, repo.GetSystemCodeByName("LOINC", ObjectId.Empty).Id);

            icd.Description = "Ngừng dùng";
            icd.IsDeleted = true;
            Assert.True(repo.UpdateSystemCode(icd));
            // Setting IsDeleted hides the entry from GetAllSystemCode, while
            // GetAllSystemCodeContainDelete still returns both.
            Assert.Equal(new[] { loinc.Id }, repo.GetAllSystemCode().Select(c => c.Id));
            Assert.Equal(2, repo.GetAllSystemCodeContainDelete().Count);
            Assert.Equal("Ngừng dùng", repo.GetSystemCodeById(icd.Id).Description);
            Assert.Null(repo.GetSystemCodeById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void News_are_saved_edited_and_searched_by_title_date_category_and_author()
        {
            var repo = new NewsRepository(Settings);
            var author = ObjectId.GenerateNewId();
            // A fixed UTC time gives the date filter below a known boundary.
            var day = new DateTime(2030, 1, 10, 9, 0, 0, DateTimeKind.Utc);
            var flu = new News { Title = "Phòng cúm mùa đông", UrlName = "phong-cum", CreatorId = author, CreatedDate = day,
                ListCategory = new List<NewsTag> { new NewsTag { id = "c1", name = "Sức khỏe" } } };
            var vaccine = new News { Title = "Tiêm vắc xin", UrlName = "tiem-vac-xin", CreatorId = ObjectId.GenerateNewId(), CreatedDate = day.AddDays(1),
                ListCategory = new List<NewsTag> { new NewsTag { id = "c2", name = "Tiêm chủng" } } };
            Assert.True(repo.SaveNews(flu));
            Assert.True(repo.SaveNews(vaccine));
            // SaveNews gives a new item an id, because it started as ObjectId.Empty.
            Assert.NotEqual(ObjectId.Empty, flu.Id);
            // Shows total and result ids in order as one string, e.g. "2: vaccine flu", so one
            // Equal checks both count and order. A null category applies no category filter.
            string Search(string keyword = null, DateTime? start = null, string category = null, ObjectId creator = default)
            {
                var found = JObject.FromObject(repo.SearchNews(keyword, start, null, category == null ? null : new List<string> { category }, creator, 10, 0));
                return found["total"] + ": " + string.Join(" ", found["results"].Select(r => (string)r["Id"]));
            }

            // With no filters both items come back, newest CreatedDate first.
            Assert.Equal($"2: {vaccine.Id} {flu.Id}", Search());
            Assert.Equal($"1: {flu.Id}", Search(keyword: "cúm"));
            Assert.Equal($"1: {vaccine.Id}", Search(category: "c2"));
            Assert.Equal($"1: {flu.Id}", Search(creator: author));
            // A start one hour after the flu item's time drops it and keeps the item dated a day
            // later.
            Assert.Equal($"1: {vaccine.Id}", Search(start: day.AddHours(1)));

            flu.Title = "Phòng cúm";
            // Saving an item that already has an id updates it, as the title change read back
            // below shows.
            Assert.True(repo.SaveNews(flu));
            // As with system codes, the id argument excludes that item from the title or URL clash
            // check.
            Assert.Equal(flu.Id, repo.GetNewsByTitle("Phòng cúm", ObjectId.Empty).Id);
            Assert.Null(repo.GetNewsByTitle("Phòng cúm", flu.Id));
            Assert.Equal(flu.Id, repo.GetNewsByUrl("phong-cum").Id);
            Assert.Null(repo.GetNewsByUrl("phong-cum", vaccine.Id));
            Assert.Equal("Phòng cúm", repo.GetNewById(flu.Id).Title);
            Assert.Null(repo.GetNewById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public async Task Messages_are_sent_to_a_channel_paged_by_cursor_and_type_and_found_by_keyword()
        {
            var sender = new User { Id = ObjectId.GenerateNewId(), FullName = "Minh", ImageUrl = "minh.png" };
            context.Users.InsertOne(sender);
            var channel = new ConversationChannel { Id = ObjectId.GenerateNewId(), Name = "Lê Hoa", UserIds = new List<ObjectId> { sender.Id } };
            context.ConversationChannels.InsertOne(channel);
            // Keyword search over MessageSearch relies on a MongoDB text index, and the test
            // creates that index itself.
            context.GetCollection("Conversation").Indexes.CreateOne(new CreateIndexModel<BsonDocument>(Builders<BsonDocument>.IndexKeys.Text("MessageSearch")));
            var repo = new ConversationRepository(Settings, new UsersRepository(Settings));

            // MessageSearch keeps the text with "&amp;" decoded to "&".
            var first = repo.SendMessage(sender.Id, channel.Id, "Đau ngực &amp; khó thở", "message");
            var image = repo.SendMessage(sender.Id, channel.Id, "", "image", "x.png");
            var last = repo.SendMessage(ObjectId.GenerateNewId(), channel.Id, "Hẹn tái khám", "message");
            // The expected SenderName is " Minh", with a leading space before the full name.
            Assert.Equal((" Minh", "minh.png", "Đau ngực & khó thở"), (first.SenderName, first.SenderAvatar, first.MessageSearch));

            var stored = context.ConversationChannels.Find(c => c.Id == channel.Id).Single();
            // The channel records the latest message. Its sender is not a stored user, so the last
            // sender name is "...".
            Assert.Equal(("Hẹn tái khám", "...", "message"), (stored.LastMessage, stored.LastSenderName, stored.LastMessageType));
            Assert.Equal(3, repo.GetConversationByChannelId(channel.Id, null, 0, 10, out long total).Count);
            Assert.Equal(3, total);
            // Pages by cursor: sortAsc picks messages newer than lastId, oldest first; otherwise
            // older ones, newest first. A type switches to the type-filtered query.
            List<ObjectId> Page(ObjectId lastId, bool sortAsc, string type = null) => (type == null
                ? repo.GetConversationByChannelIdAndLastMessage(channel.Id, lastId, 0, 10, sortAsc, out total)
                : repo.GetConversationByChannelIdAndType(channel.Id, lastId, type, 0, 10, sortAsc, out total)).Select(c => c.Id).ToList();
            // ObjectId.Empty as the cursor starts from the newest message.
            Assert.Equal(new[] { last.Id, image.Id, first.Id }, Page(ObjectId.Empty, false));
            // Ascending from the image gives only the later message.
            Assert.Equal(new[] { last.Id }, Page(image.Id, true));
            Assert.Equal(new[] { first.Id }, Page(image.Id, false));
            // The "message" type leaves out the image entry.
            Assert.Equal(new[] { last.Id, first.Id }, Page(ObjectId.Empty, false, "message"));
            Assert.Equal(new[] { first.Id }, Page(last.Id, false, "message"));
            // Entries without text (an image) are left out of the list by type.
            Assert.Empty(repo.GetAllConversationByType("image"));

            // A keyword hit is reported per channel, so hit.Id is the channel id, not a message
            // id.
            var hit = Assert.Single(await repo.GetConversationMessageByKeyword("khó thở", 0));
            Assert.Equal(channel.Id, hit.Id);

            first.Message = "Đau bụng";
            Assert.True(repo.Update(first));
            // Update rewrites MessageSearch, so the replaced word is no longer found.
            Assert.Empty(await repo.GetConversationMessageByKeyword("ngực", 0));
            Assert.Equal("Đau bụng", repo.GetConversationByChannelIdAndType(channel.Id, image.Id, "message", 0, 10, false, out _).Single().MessageSearch);
        }

        [Fact]
        public void Zalo_followers_are_recorded_once_linked_to_a_phone_and_unfollowed()
        {
            var repo = new ZaloRepository(Settings);
            // Every request targets the same oa_id and app_id and differs only by follower id.
            ZaloFollowRequest Request(string follower) => new ZaloFollowRequest { oa_id = "oa1", app_id = "app1", follower = new ZaloUser { id = follower }, event_name = "follow" };
            repo.ZaloFollow(Request("f1"));
            repo.ZaloFollow(Request("f2"));
            repo.UpdateZaloUserPhone("oa1", "f1", "0901");
            // UpdateZaloUserPhone links the phone to follower f1 within oa1, and the record stays
            // followed.
            Assert.Equal(("f1", true), (repo.GetZaloUserByPhone("0901").follower.id, repo.GetZaloUserByPhone("0901").IsFollow));

            repo.ZaloUnFollow(Request("f1"));
            // Following again as f2 does not add a record: the total below stays three.
            repo.ZaloFollow(Request("f2"));
            // An unfollow keeps the record and its phone, with IsFollow set to false.
            Assert.Equal(("f1", false), (repo.GetZaloUserByPhone("0901").follower.id, repo.GetZaloUserByPhone("0901").IsFollow));
            // An unfollow from someone never seen is still recorded, so a phone can be linked later.
            repo.ZaloUnFollow(Request("f3"));
            Assert.True(repo.UpdateZaloUserPhone("oa1", "f3", "0903"));
            Assert.False(repo.GetZaloUserByPhone("0903").IsFollow);
            // Three records in total: f1, f2 and the never-followed f3.
            Assert.Equal(3, context.ZaloFollows.CountDocuments(FilterDefinition<ZaloFollow>.Empty));

            // A follower that was never seen still gives true, but no record gets the phone.
            Assert.True(repo.UpdateZaloUserPhone("oa1", "nobody", "0999"));
            Assert.Null(repo.GetZaloUserByPhone("0999"));
        }
    }
}
