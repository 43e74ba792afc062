/*
 * Declares saving and lookup of News items by id, title or url. SearchNews filters by keyword, an
 * optional date range, a list of categories and a creator, and pages with take and skip.
 */
using DoctorServer.Models;
using DoctorServer.Models.Response;
using System;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface INewsRepository
    {
        bool SaveNews(News news);
        News GetNewById(MongoDB.Bson.ObjectId objectId);
        News GetNewsByUrl(string url);
        News GetNewsByTitle(string name, MongoDB.Bson.ObjectId objectId);
        News GetNewsByUrl(string name, MongoDB.Bson.ObjectId objectId);
        object SearchNews(string keyword, DateTime? startDate, DateTime? endDate, List<string> category, MongoDB.Bson.ObjectId creator, int take, int skip);
    }
}
