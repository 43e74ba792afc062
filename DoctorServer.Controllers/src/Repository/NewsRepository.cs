/*
 * Stores and queries News documents in MongoDB through a DatabaseContext built from the
 * application settings passed to the constructor. Every lookup and search skips documents whose
 * IsDeleted is true, and the lookups return the first match or null. SaveNews inserts when the Id
 * is empty and otherwise overwrites a fixed set of fields on the matching document. SearchNews
 * ANDs together only the criteria that were supplied, counts all matches, then sorts newest first
 * and pages with skip and take.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using static MongoDB.Driver.Builders<DoctorServer.Models.News>;
using MongoDB.Driver.Linq;
using MongoDB.Driver;
using log4net;

namespace DoctorServer.Controllers.Repository
{
    public class NewsRepository : INewsRepository
    {
        #region Properties
        private DatabaseContext _context;
        #endregion

        #region Constructors
        public NewsRepository(IOptions<AppSettings> _setting)
        {
            _context = new DatabaseContext(_setting);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get New By Id
        /// </summary>
        public News GetNewById(ObjectId objectId)
        {
            return _context.News.AsQueryable().FirstOrDefault(t => t.Id == objectId 
            && t.IsDeleted == false);
        }

        /// <summary>
        /// Get News By Title
        /// </summary>
        public News GetNewsByTitle(string name, ObjectId objectId)
        {
            // Excludes the document with objectId, so passing the id of the document being saved
            // finds only other live documents that already use this exact title.
            return _context.News.AsQueryable().FirstOrDefault(t => t.Title.Equals(name) 
            && t.Id != objectId 
            && t.IsDeleted == false);
        }

        /// <summary>
        /// Get News By Url
        /// </summary>
        public News GetNewsByUrl(string url)
        {
            return _context.News.AsQueryable().FirstOrDefault(t => t.UrlName.Equals(url) && t.IsDeleted == false);
        }

        /// <summary>
        /// Get News By Url
        /// </summary>
        public News GetNewsByUrl(string name, ObjectId objectId)
        {
            // Unlike the one-argument overload, both the id and the url name must match, so this
            // returns the document only if it currently has that url name.
            return _context.News.AsQueryable().FirstOrDefault(t => t.Id == objectId 
            && t.UrlName.Equals(name) 
            && t.IsDeleted == false);
        }

        /// <summary>
        /// Save News
        /// </summary>
        public bool SaveNews(News news)
        {
            try
            {            
                // An empty ObjectId marks a document that has not been stored yet, so it takes the
                // insert path.
                if (news.Id == ObjectId.Empty)
                {
                    _context.News.InsertOne(news);
                }
                else
                {
                    // Only these six fields are written; CreatedDate, CreatorId, IsDeleted and any
                    // other stored fields keep their values. If no document has this Id, UpdateOne
                    // changes nothing and the method still returns true.
                    var builder = Builders<News>.Update
                    .Set(t => t.Content, news.Content)
                    .Set(t => t.Description, news.Description)
                    .Set(t => t.ListCategory, news.ListCategory)
                    .Set(t => t.Thumbnail, news.Thumbnail)
                    .Set(t => t.Title, news.Title)
                    .Set(t => t.UrlName, news.UrlName);
                    _context.News.UpdateOne(t => t.Id == news.Id, builder);
                }
                return true;
            }
            catch(Exception ex)
            {
                // Exceptions are logged at Fatal level and reported as false instead of
                // propagating to the caller.
                ILog log = LogManager.GetLogger(typeof(NewsCategory));
                log.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Search News
        /// </summary>
        /// <param name="take"></param>
        /// <param name="skip"></param>
        public object SearchNews(string keyword, DateTime? startDate, DateTime? endDate, List<string> category, ObjectId creator, int take, int skip)
        {
            try
            {
                // With no optional criteria supplied, the filter reduces to the IsDeleted check
                // alone.
                FilterDefinition<News> filter = FilterDefinition<News>.Empty;
                FilterDefinition<News> element = Filter.Where(t => t.IsDeleted == false);
                filter = Filter.And(element, filter);
                if (!string.IsNullOrEmpty(keyword))
                {
                    FilterDefinition<News> keywordfilter = Filter.Where(t => t.Title.Contains(keyword));
                    filter = Filter.And(keywordfilter, filter);
                }
                if(startDate != null)
                {
                    // Both date bounds are inclusive, so supplying both keeps documents with
                    // startDate <= CreatedDate <= endDate.
                    FilterDefinition<News> startDatefilter = Filter.Gte(t => t.CreatedDate, startDate);
                    filter = Filter.And(startDatefilter, filter);
                }
                if(endDate != null)
                {
                    FilterDefinition<News> endDatefilter = Filter.Lte(t => t.CreatedDate, endDate);
                    filter = Filter.And(endDatefilter, filter);
                }
                // ObjectId.Empty means no creator restriction.
                if(creator != ObjectId.Empty)
                {
                    FilterDefinition<News> creatorfilter = Filter.Eq(t => t.CreatorId, creator);
                    filter = Filter.And(creatorfilter, filter);
                }
                if (category != null && category.Count > 0)
                {
                    // A document matches when the id of any of its categories appears in the list;
                    // a null or empty list adds no category filter.
                    FilterDefinition<News> categoryfilter = Filter.Where(t => t.ListCategory.Any(t => category.Contains(t.id)));
                    filter = Filter.And(categoryfilter, filter); ;
                }
                // The query runs twice, once for the total before paging and once for the page, so
                // total can exceed the page size; for example skip 20 and take 10 return the 21st
                // to 30th newest matches.
                int count = _context.GetListObjectByQuery<News>(filter, "News").Count();
                var lst = _context.GetListObjectByQuery<News>(filter, "News")
                    .OrderByDescending(t => t.CreatedDate)
                    .Skip(skip)
                    .Take(take)
                    .ToList();
                List<object> results = new List<object>();
                foreach (var item in lst)
                {
                    // Each item is serialized with ToJson, so results holds JSON strings rather
                    // than News objects.
                    results.Add(item.ToJson());
                }
                return new
                {
                    total = count,
                    results = results,
                };
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(NewsCategory));
                log.Fatal(ex);
                // Null, not an empty result, signals a failed search.
                return null;
            }
        }

        #endregion
    }
}
