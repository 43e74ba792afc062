/*
 * Declares saving and lookup of news categories, plus getCategoryTree, which returns
 * NewsCategoryRecursion items rather than flat NewsCategory records.
 */
using DoctorServer.Models;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface INewCategoryRepository
    {
        bool SaveCategory(NewsCategory newsCategory);
        NewsCategory GetById(MongoDB.Bson.ObjectId objectId);
        NewsCategory GetByName(string Name, MongoDB.Bson.ObjectId objectId);
        List<NewsCategoryRecursion> getCategoryTree();

    }
}
