/*
 * Stores and reads Role documents in a MongoDB collection reached through a DatabaseContext built
 * from app settings in the constructor. Each method runs one query or write on context.Roles.
 * Lookups return the first match or null, and the existence checks reduce that to a bool.
 * UpdateRole changes only Name and Descripion on the document whose Id matches.
 */
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using Microsoft.Extensions.Options;

namespace DoctorServer.Controllers.Repository
{
    public class RoleRepository : IRoleRepository
    {
        private DatabaseContext context;
        /// <summary>
        /// Each repository instance builds its own DatabaseContext from the options, and every
        /// method below uses that one context.
        /// </summary>
        public RoleRepository(IOptions<AppSettings> settings)
        {
            context = new DatabaseContext(settings);

        }
        public bool DeleteRole(ObjectId id)
        {
            DeleteResult actionResult =
                context.Roles.DeleteOne(Builders<Role>.Filter.Eq("Id", id));

            // This reports whether the server acknowledged the delete, not whether any document
            // matched the id.
            return actionResult.IsAcknowledged;
        }

        public Role GetRole(ObjectId id)
        {
            // Returns null when no role has this id.
            return context.Roles.AsQueryable().Where(t=>t.Id == id).FirstOrDefault();
        }

        public System.Collections.Generic.List<Role> GetRoles()
        {
            return context.Roles.AsQueryable().ToList();
        }

        public bool InsertRole(Role role)
        {
            context.Roles.InsertOne(role);
            return true;
        }

        public bool RoleExists(string name)
        {
            // Any role whose name equals this string counts, so duplicates still give true.
            var role =context.Roles.AsQueryable().Where(t=>t.Name.Equals(name)).FirstOrDefault();
            if(role != null)
            {
                return true;
            }
            return false;
         }

        public bool RoleExistsCode(int code)
        {
            var role =context.Roles.AsQueryable().Where(t=>t.Code == code).FirstOrDefault();
            if(role != null)
            {
                return true;
            }
            return false; 
        }

        public bool UpdateRole(Role role)
        {
            try
            {
                var filter =
                    Builders<Role>.Filter
                        .Eq(s => s.Id, role.Id);
        

                // Code and any other fields keep their stored values.
                var update =
                  Builders<Role>.Update
                        .Set(s => s.Name, role.Name)
                        .Set(s => s.Descripion, role.Descripion);
                    

                var result =
                    context.Roles.UpdateOne(filter, update);
            }
            catch (System.Exception ex)
            {
                
                throw ex;
            }
            return true;
            
        }
    }
}
