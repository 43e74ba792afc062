/*
 * Stores and reads chat entries (Conversation documents) in MongoDB, grouped by channel id. The
 * read methods filter by channel, and sometimes by type or a cursor, then count all matches before
 * skipping and taking a page. SendMessage takes the sender's name and avatar from the users
 * repository, inserts the entry, then copies the same values into the channel's last-message
 * fields. Keyword search runs a text-index aggregation and returns channel ids with scores. Update
 * derives the search text from the message again and upserts the whole document.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace DoctorServer.Controllers.Repository
{
    public class ConversationRepository : IConversationRepository
    {
        private readonly DatabaseContext _context;
        private readonly IUsersRepository _usersRepository;
        public ConversationRepository(IOptions<AppSettings> settings, IUsersRepository usersRepository)
        {
            // Each repository instance builds its own context from the settings.
            _context = new DatabaseContext(settings);
            _usersRepository = usersRepository;
        }

        /// <summary>
        /// Returns newest first by CreatedDate; fromDate is an inclusive upper bound, and total
        /// counts every match before paging.
        /// </summary>
        public List<Conversation> GetConversationByChannelId(ObjectId channelId, DateTime? fromDate, int skip, int take, out long total)
        {
            total = 0;
            List<Conversation> objResult = new List<Conversation>();
            if (fromDate.HasValue)
            {
                var query = _context.Conversations.AsQueryable().Where(t => t.ChannelId == channelId).Where(t=>t.CreatedDate <= fromDate);
                total = query.Count();
                objResult = query.OrderByDescending(t => t.CreatedDate).Skip(skip).Take(take).ToList();
            }
            else
            {
                var query = _context.Conversations.AsQueryable().Where(t => t.ChannelId == channelId);
                total = query.Count();
                objResult = query.OrderByDescending(t => t.CreatedDate).Skip(skip).Take(take).ToList();
            }
            
            return objResult;
        }

        public List<Conversation> GetConversationByChannelIdAndLastMessage(ObjectId channelId, ObjectId lastId, int skip, int take, bool sortAsc, out long total)
        {
            total = 0;
            List<Conversation> objResult = new List<Conversation>();
            // ObjectId.Empty means no cursor, so the latest page is returned. ObjectIds begin with
            // a timestamp, so comparing Ids roughly follows insert order.
            if(lastId != ObjectId.Empty)
            {
                if (sortAsc)
                {
                    // sortAsc reads forward from the cursor. The query takes the oldest entries
                    // after lastId and then reverses them in memory, so the page is still newest
                    // first; for example, with take 3 it gets the three Ids just above lastId and
                    // returns the highest of them first.
                    var query = _context.Conversations.AsQueryable().Where(t => t.ChannelId == channelId).Where(t => t.Id > lastId);
                    total = query.Count();
                    objResult = query.OrderBy(t => t.Id).Skip(skip).Take(take).ToList().OrderByDescending(t => t.Id).ToList();
                }
                else
                {
                    // Without sortAsc it pages backwards: entries older than lastId, newest first.
                    var query = _context.Conversations.AsQueryable().Where(t => t.ChannelId == channelId).Where(t => t.Id < lastId);
                    total = query.Count();
                    objResult = query.OrderByDescending(t => t.Id).Skip(skip).Take(take).ToList();
                }
            }
            else
            {
                var query = _context.Conversations.AsQueryable().Where(t => t.ChannelId == channelId);
                total = query.Count();
                objResult = query.OrderByDescending(t => t.Id).Skip(skip).Take(take).ToList();
            }
            
            
            return objResult;
        }
        /// <summary>
        /// Uses the same cursor and paging rules as GetConversationByChannelIdAndLastMessage, with
        /// an extra exact match on Type in every branch.
        /// </summary>
        public List<Conversation> GetConversationByChannelIdAndType(ObjectId channelId, ObjectId lastId, string type, int skip, int take, bool sortAsc, out long total) {
            total = 0;
            List<Conversation> objResult = new List<Conversation>();
            if(lastId != ObjectId.Empty)
            {
                if (sortAsc)
                {
                    var query = _context.Conversations.AsQueryable()
                        .Where(t => t.ChannelId == channelId && t.Type == type)
                        .Where(t => t.Id > lastId);
                    total = query.Count();
                    objResult = query.OrderBy(t => t.Id).Skip(skip).Take(take).ToList().OrderByDescending(t => t.Id).ToList();
                }
                else
                {
                    var query = _context.Conversations.AsQueryable()
                            .Where(t => t.ChannelId == channelId && t.Type == type)
                            .Where(t => t.Id < lastId);
                    total = query.Count();
                    objResult = query.OrderByDescending(t => t.Id).Skip(skip).Take(take).ToList();
                }
            }
            else
            {
                var query = _context.Conversations.AsQueryable()
                            .Where(t => t.ChannelId == channelId && t.Type == type);
                total = query.Count();
                objResult = query.OrderByDescending(t => t.Id).Skip(skip).Take(take).ToList();
            }
            return objResult;
        }

        /// <summary>
        /// Loads every match with no paging; entries whose Message is null or empty are left out.
        /// </summary>
        public List<Conversation> GetAllConversationByType(string type)
        {
            return _context.Conversations.AsQueryable().Where(t => t.Type == type && !string.IsNullOrEmpty(t.Message)).ToList();
        }

        // The actual function which will send the message
        public Conversation SendMessage(ObjectId senderId,ObjectId channelId, string content, string type = "text", string src = "", string guid = "")
        {
            // "..." and an empty avatar remain when no user is found for senderId.
            string sender = "...";
            string avatar = "";
            var user = _usersRepository.GetUserID(senderId);
            if(user != null)
            {
                sender = user.GetFullName();
                avatar = user.ImageUrl;
            }
            Conversation conversation = new Conversation
            {
                SenderId = senderId,
                SenderName = sender,
                SenderAvatar = avatar,
                Message = content,
                Type = type
            };
            // Only "message" entries get searchable text. The HTML is decoded so that entities
            // such as &amp; are indexed as the characters they stand for.
            if(type == "message")
            {
                string textSearch = WebUtility.HtmlDecode(content);
                conversation.MessageSearch = textSearch;
            }
            conversation.Src = src;
            // The local clock is used; CreatedAt always holds the same value as CreatedDate.
            conversation.CreatedDate = DateTime.Now;
            conversation.CreatedAt = conversation.CreatedDate;
            conversation.ChannelId = channelId;
            conversation.guid = guid;
            // The entry is inserted before the channel is updated. If no channel has this id,
            // UpdateOne matches nothing and the inserted entry stays.
            _context.Conversations.InsertOne(conversation);
            var updateDefinition = Builders<ConversationChannel>.Update
                .Set(t => t.LastMessage, content)
                .Set(t => t.LastSendAt, conversation.CreatedDate)
                .Set(t => t.LastSenderAvatar, conversation.SenderAvatar)
                .Set(t => t.LastSenderId, conversation.SenderId)
                .Set(t => t.LastSenderName, conversation.SenderName)
                .Set(t => t.LastMessageType, conversation.Type);
            _context.ConversationChannels.UpdateOne(t => t.Id == channelId, updateDefinition);

           
            return conversation;
        }

        public async Task<List<SearchScoreResponse>> GetConversationMessageByKeyword(string keyword, int score) {
            // Each space-separated word is wrapped in quotes, so "heart pain" becomes "\"heart\"
            // \"pain\"" in the text search string.
            string[] keywordArray = keyword.Split(' ');
            string keywordBuilder = string.Empty;
            foreach(var item in keywordArray)
            {
                keywordBuilder += "\"" + item + "\" ";
            }
            keywordBuilder = keywordBuilder.Trim();
            keyword = keywordBuilder;
            // Runs on the untyped collection so the textScore metadata can be projected as a plain
            // field.
            var aggreation = _context.GetCollection("Conversation").Aggregate();
            var textFilter = Builders<BsonDocument>.Filter.Text(keyword, new TextSearchOptions { CaseSensitive = false });
            var typeFilter = Builders<BsonDocument>.Filter.Eq(nameof(Conversation.Type), "message");
            var filter = Builders<BsonDocument>.Filter.And(textFilter, typeFilter);
            var result = new List<SearchScoreResponse>();
            // Only "message" entries are searched. The projection keeps _id, ChannelId and score;
            // entries scoring at or below the threshold are dropped, and the rest are sorted with
            // the highest score first.
            var query = aggreation.Match(filter)
                .Project(new BsonDocument { { "ChannelId", 1 }, { "score", new BsonDocument { { "$meta", "textScore" } } } })
                .Match(new BsonDocument() { { "score", new BsonDocument { { "$gt", score } } } }) //greater than x score
                .Sort(new BsonDocument { { "score", -1 }, { "ModifiedDate", -1 } })
                .ToList();
            foreach (var item in query.ToList()) {
                var model = new SearchScoreResponse();
                // Element 0 is _id, which the projection keeps by default, so element 1 is
                // ChannelId and element 2 is the score. The response Id is therefore the channel
                // id, not the message id.
                ObjectId id = (ObjectId)item.GetElement(1).Value;
                model.Id = id;
                model.TextScore = (double)item.GetElement(2).Value;
                result.Add(model);
            }
            result = result.Distinct().ToList();
            return result;
        }

        public bool Update(Conversation note)
        {
            try
            {
                // MessageSearch is rebuilt from Message on every update, whatever the Type.
                string message = WebUtility.HtmlDecode(note.Message);
                note.MessageSearch = message;
                // With IsUpsert the note is inserted when no document has its Id. It returns true
                // once the replace succeeds; an exception from the driver is thrown again to the
                // caller.
                _context.Conversations.ReplaceOne(n => n.Id.Equals(note.Id)
                                                        , note
                                                        , new UpdateOptions { IsUpsert = true });
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
