/*
 * Stores clinical decision support rules in MongoDB through a DatabaseContext and decides which
 * rules fire for a patient visit. GetList builds a driver filter from name, status and visibility,
 * loads every match, then sorts and pages in memory. UseCDSRule takes the active rules visible to
 * the user and turns each rule's criteria into one boolean expression string. Values go in as
 * numbered parameters through Bind and ToLiteral, and the caller's DynamicExpresso interpreter
 * evaluates the result. CDSRule2Message renders the matched rules as readable text, one rule per
 * line.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Utilities;
using DynamicExpresso;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Each instance builds its own DatabaseContext from the application settings and reaches every
    /// collection through it.
    /// </summary>
    public class CDSRuleRepository : ICDSRuleRepository
    {
        private readonly DatabaseContext _context;
        public CDSRuleRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Always returns true; an insert error from the driver is not caught here and reaches the
        /// caller.
        /// </summary>
        public bool Add(CDSRule rule)
        {
            _context.CDSRules.InsertOne(rule);
            return true;
        }
        /// <summary>
        /// Returns the groups whose Id appears in ids; an empty list yields an empty result.
        /// </summary>
        public List<Group> GetGroupShare(List<ObjectId> ids)
        {
            List<Group> result;
            result = _context.Groups.AsQueryable().Where(en => ids.Contains(en.Id)).ToList();
            return result;
        }
        public bool Edit(CDSRule rule)
        {
            try
            {
                // The rule is read first so that a missing Id returns false instead of issuing an
                // update that matches nothing.
                var exist = _context.CDSRules.AsQueryable().Where(t => t.Id.Equals(rule.Id))
                .FirstOrDefault();
                if (exist != null)
                {
                    // Only these fields are overwritten; fields not listed here, such as
                    // CreatorId, keep their stored values.
                    var updateDef = Builders<CDSRule>.Update.Set(t => t.Actions, rule.Actions)
                       .Set(t => t.Criterias, rule.Criterias)
                       .Set(t => t.Description, rule.Description)
                       .Set(t => t.Name, rule.Name)
                       .Set(t => t.Status, rule.Status)
                       .Set(t => t.ModifiedDate, rule.ModifiedDate)
                       .Set(t => t.PrivacyUse, rule.PrivacyUse)
                       .Set(t => t.GroupIds, rule.GroupIds);
                    _context.CDSRules.UpdateOne(t => t.Id.Equals(exist.Id), updateDef);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during lookup or update is logged as fatal and reported to the
                // caller as false.
                var logger = log4net.LogManager.GetLogger(typeof(Models.CDSRule));
                logger.Fatal(ex);
                return false;
            }
        }
        /// <summary>
        /// Returns null when no rule has the given Id.
        /// </summary>
        public CDSRule GetById(ObjectId id)
        {
            var result = _context.CDSRules.AsQueryable().Where(t => t.Id.Equals(id)).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// total is the count of all matches before paging. A status of -1 or less adds no status
        /// filter, 1 selects active rules, and any other non-negative value selects inactive rules.
        /// </summary>
        public List<CDSRule> GetList(string name, int status, int skip, int take, out long total, ObjectId curUserId, ObjectId groupId, bool fromAdminPage)
        {
            List<CDSRule> results = new List<CDSRule>();
            var filter = MongoDB.Driver.Builders<CDSRule>.Filter.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                // The name is escaped, so it is matched as a literal, case-insensitive substring
                // rather than as a pattern.
                var regex = MongoDB.Driver.Builders<CDSRule>.Filter.Regex(en => en.Name, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(name), System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                filter = MongoDB.Driver.Builders<CDSRule>.Filter.And(filter, regex);
            }
            if (status > -1)
            {
                bool activeState = false;
                if (status == 1)
                {
                    activeState = true;
                }
                else
                {
                    activeState = false;
                }
                var cdsRuleStatus = MongoDB.Driver.Builders<CDSRule>.Filter.Eq(en => en.Status, activeState);
                filter = MongoDB.Driver.Builders<CDSRule>.Filter.And(filter, cdsRuleStatus);
            }

            // get all my rules that are privacy = private
            var myRulePrivateFilter = MongoDB.Driver.Builders<CDSRule>.Filter.Eq(en => en.CreatorId, curUserId);
            var myRulePrivateActiveFilter = MongoDB.Driver.Builders<CDSRule>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe);
            // A user's own rules appear in the list only when their privacy is OnlyMe; their Group
            // or System rules must qualify through the other branches.
            var myPrivateRuleFilter = MongoDB.Driver.Builders<CDSRule>.Filter.And(myRulePrivateFilter, myRulePrivateActiveFilter);
            // get rules shared with the group
            var listRuleIds = GetListCDSRuleByGroupId(groupId).Select(en => en.Id);
            var idFilter = MongoDB.Driver.Builders<CDSRule>.Filter.In(en => en.Id, listRuleIds);
            var serverGroupFilter = MongoDB.Driver.Builders<CDSRule>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group);
            var serverGroupRuleFilter = MongoDB.Driver.Builders<CDSRule>.Filter.And(idFilter, serverGroupFilter);
            // The admin page skips the visibility filter entirely, so it sees every rule that
            // matches name and status.
            if (!fromAdminPage)
            {
                // get rule share to every one
                var everRuleFilter = MongoDB.Driver.Builders<CDSRule>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);

                // A rule is visible if it satisfies any one of the three branches: own private
                // rule, rule shared with this group, or system-wide rule.
                var fullFilter = MongoDB.Driver.Builders<CDSRule>.Filter.Or(myPrivateRuleFilter, serverGroupRuleFilter, everRuleFilter);
                filter = MongoDB.Driver.Builders<CDSRule>.Filter.And(filter, fullFilter);
            }

            // Every matching document is loaded before paging, so the cost grows with the number
            // of matches rather than with take.
            results = _context.GetListObjectByQuery<CDSRule>(filter, nameof(CDSRule));
            total = results.Count;
            // Paging is applied after sorting newest ModifiedDate first; for example, skip 20 and
            // take 10 return the 21st to 30th rules.
            return results.OrderByDescending(en => en.ModifiedDate).Skip(skip).Take(take).ToList();
        }
        public List<CDSRule> GetListCDSRuleByGroupId(ObjectId groupId)
        {
            return _context.CDSRules.AsQueryable().Where(en => en.GroupIds.Contains(groupId)).ToList();
        }
        /// <summary>
        /// Returns true whether or not a document was actually deleted.
        /// </summary>
        public bool Delete(ObjectId id)
        {
            _context.CDSRules.DeleteOne(en => en.Id.Equals(id));
            return true;
        }

        /// <summary>
        /// Returns every visible active rule whose combined criteria evaluate to true for this
        /// patient, visit and user.
        /// </summary>
        public List<CDSRule> UseCDSRule(Patient patient, Visit visit, User user, Interpreter target)
        {
            long total = 0;
            // Takes active rules visible to the user in the visit's group, at most the 1000 most
            // recently modified.
            var lstRules = GetList("", 1, 0, 1000, out total, user.Id, visit.GroupId, false);
            // Rules without criteria or without actions are dropped, so they can never fire.
            lstRules = lstRules.Where(en => en.Criterias != null && en.Criterias.Count > 0 && en.Actions != null && en.Actions.Count > 0).ToList();
            List<CDSRule> result = new List<CDSRule>();

            // Uses the first treatment group found for the visit's patient; when there is none,
            // Treatment criteria add nothing.
            TreatmentPatientGroup tpg = _context.TreatmentPatientGroups.AsQueryable().Where(v => v.PatientId.Equals(visit.PatientId)).FirstOrDefault();

            // The expression text and its parameter list build up over one rule's criteria and are
            // reset after that rule is evaluated.
            var expressStr = "";
            var parameters = new List<DynamicExpresso.Parameter>();
            foreach (var item in lstRules)
            {
                bool firstCriteria = true;
                if (item.Criterias != null && item.Criterias.Count > 0)
                {
                    foreach (var criteria in item.Criterias)
                    {
                        // add logic operator for criteria
                        if (!firstCriteria)
                        {
                            // The logical operator of a criterion joins it to the criterion before
                            // it, so the first criterion's operator is never used.
                            expressStr += " " + criteria.LogicalOperator.LogicalOperatorWithMath() + " ";
                        }
                        firstCriteria = false;
                        // check if source is Patient
                        if (criteria.ParameterSource == "Patient" && patient != null)
                        {
                            // check if parameter is dob
                            if (criteria.Parameter == "dOB" && criteria.DataType == DataType.Date)
                            {
                                // Age is counted in whole years, one less before this year's
                                // birthday. A patient with no birth date does not meet it.
                                expressStr += patient.DOB.HasValue ? (Bind(parameters, Utilities.Utilities.GetAge(patient.DOB.Value))
                                    + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue))) : "false";
                            }

                            else if (criteria.Parameter == "fullName" && criteria.Operator == Operator.Contain)
                            {
                                // A Contain test on fullName is decided here in C# with a
                                // case-sensitive substring check and enters the expression as a
                                // plain true or false.
                                if (patient.FullName.Contains(criteria.ParameterValue))
                                {
                                    expressStr += "true";
                                    continue;
                                }
                                else
                                {
                                    expressStr += "false";
                                    continue;
                                }
                            }

                            else if (criteria.Parameter == "dOB")
                            {
                                // A dOB criterion whose data type is not Date compares the birth
                                // date's text with the raw stored value, both as strings.
                                expressStr += (Bind(parameters, patient.DOB.ToString())
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, criteria.ParameterValue ?? ""));
                                continue;
                            }

                            else if (criteria.Parameter == "fullName")
                            {
                                expressStr += (Bind(parameters, ToLiteral(patient.FullName))
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue)));
                                continue;
                            }

                            else if (criteria.Parameter == "sex")
                            {
                                // Sex is compared by the enum's integer value; a stored value of
                                // "1" becomes the int 1 through ToLiteral.
                                expressStr += Bind(parameters, (int)(patient.Sex)) + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue));
                                continue;

                            }

                            else if (criteria.Parameter == "phoneNo" && criteria.Operator == Operator.Contain)
                            {
                                // A patient with no phone number does not meet a Contain test on
                                // phoneNo.
                                if (patient.PhoneNo != null && patient.PhoneNo.Contains(criteria.ParameterValue))
                                {
                                    expressStr += "true";
                                    continue;
                                }
                                else
                                {
                                    expressStr += "false";
                                    continue;
                                }
                            }

                            else if (criteria.Parameter == "phoneNo")
                            {
                                expressStr += (Bind(parameters, ToLiteral(patient.PhoneNo))
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue)));
                                continue;
                            }

                            else if (criteria.Parameter == "code" && criteria.Operator == Operator.Contain)
                            {
                                if (patient.Code.Contains(criteria.ParameterValue))
                                {
                                    expressStr += "true";
                                    continue;
                                }
                                else
                                {
                                    expressStr += "false";
                                    continue;
                                }
                            }

                            else if (criteria.Parameter == "code")
                            {
                                expressStr += (Bind(parameters, ToLiteral(patient.Code))
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue)));
                            }
                        }
                        //if source is Visit
                        else if (criteria.ParameterSource == "Visit")
                        {
                            if (criteria.Parameter == "visitDate")
                            {
                                // Visit dates are compared as their string form against the raw
                                // stored value, without any date parsing.
                                expressStr += Bind(parameters, visit.VisitDate.ToString())
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, criteria.ParameterValue ?? "");
                            }

                            else if (criteria.Parameter == "yOBSearch")
                            {
                                // The year is turned into a string and back through ToLiteral, so
                                // a numeric year and a numeric criterion value compare as ints.
                                expressStr += (Bind(parameters, ToLiteral(Convert.ToString(visit.YOBSearch)))
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, ToLiteral(criteria.ParameterValue)));
                            }
                        }
                        // Treatment source
                        else if (criteria.ParameterSource == "Treatment" && tpg != null)
                        {
                            if (criteria.Parameter == "visitDate")
                            {
                                // For the Treatment source, the visitDate parameter is read from
                                // the treatment group's DateOfSymptom.
                                expressStr += Bind(parameters, tpg.DateOfSymptom.ToString())
                                + criteria.Operator.OperatorWithMath() + Bind(parameters, criteria.ParameterValue ?? "");
                            }
                        }
                    }
                    // calculate runtime expression 
                    if (!string.IsNullOrEmpty(expressStr))
                    {
                        try
                        {
                            // A parse, type or cast error during evaluation is swallowed, and the
                            // rule then counts as not matched.
                            if ((bool)target.Eval(expressStr, parameters.ToArray()))
                            {
                                result.Add(item);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    firstCriteria = false;
                    expressStr = "";
                    // Clearing the list restarts parameter names at p0 for the next rule.
                    parameters.Clear();
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a value to the list under the name p followed by the current count and returns that
        /// name for the expression text; for example, the third value bound for a rule becomes p2.
        /// Only names, never values, appear in the expression string.
        /// </summary>
        private static string Bind(List<DynamicExpresso.Parameter> parameters, object value)
        {
            var name = "p" + parameters.Count;
            // A null value gets an explicit object-typed parameter because its type cannot be
            // inferred from the value.
            parameters.Add(value == null ? new DynamicExpresso.Parameter(name, typeof(object), null) : new DynamicExpresso.Parameter(name, value));
            return name;
        }

        /// <summary>
        /// Gives a criterion value a typed form so that numeric comparisons are numeric. It tries
        /// int, then long, then double, each in invariant culture, then bool, and otherwise keeps
        /// the string. For example, "42" gives int 42, "3000000000" gives a long, "2.5" gives a
        /// double, "True" gives true and "abc" stays text.
        /// </summary>
        private static object ToLiteral(string text)
        {
            if (text == null) return null;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
            if (bool.TryParse(text, out var b)) return b;
            return text;
        }

        /// <summary>
        /// Builds one line per matched rule, in the shape "ActionA, ActionB (Title op value logic
        /// Title op value)", with each line ending in "&lt;br/&gt;".
        /// </summary>
        public string CDSRule2Message(List<CDSRule> lstRuleUsed, List<CommonInfo> commonInfos)
        {
            string result = "";
            foreach (var item in lstRuleUsed)
            {
                int index = 0;
                string lstCriteria = " (";
                foreach (var cri in item.Criterias)
                {
                    // A criterion is labelled by the CommonInfo whose DefaultField equals its
                    // Parameter; a criterion without one is left out of the text but still
                    // advances index.
                    CommonInfo commonInfo = commonInfos.FirstOrDefault(o => o.DefaultField == cri.Parameter);
                    if (commonInfo != null)
                    {
                        if (cri.DataType == DataType.SingleChoice)
                        {
                            // A single-choice value is parsed as a float in the current culture
                            // and matched against the data source's ValueNumber, so the option's
                            // Text is shown instead of its number.
                            var target = commonInfo.DataSource.FirstOrDefault(en => en.ValueNumber.Value == float.Parse(cri.ParameterValue));
                            if (target != null)
                            {
                                // Every criterion except the one at index 0 is preceded by its
                                // logical operator label.
                                lstCriteria = lstCriteria + ((index != 0) ? cri.LogicalOperator.LogicalOperatorToLabelString() + " " : "") +
                           ((commonInfo != null) ? commonInfo.Title : "") + " " + cri.Operator.OperatorToLabelString() + " " + target.Text;
                            }
                        }
                        else
                        {
                            lstCriteria = lstCriteria + ((index != 0) ? cri.LogicalOperator.LogicalOperatorToLabelString() + " " : "") +
                        ((commonInfo != null) ? commonInfo.Title : "") + " " + cri.Operator.OperatorToLabelString() + " " + cri.ParameterValue;
                        }

                        // The closing parenthesis is added only when the last criterion has a
                        // CommonInfo.
                        if (index == item.Criterias.Count - 1)
                        {
                            lstCriteria += ")";
                        }
                        else
                        {
                            lstCriteria += " ";
                        }
                    }
                    index++;
                }
                string action = "";
                foreach (var act in item.Actions)
                {
                    // Action titles are joined with ", ", with no separator before the first one.
                    if (action == "")
                    {
                        action += act.Title;
                    }
                    else
                    {
                        action += (", " + act.Title);
                    }
                }
                result += (action + lstCriteria);
                result += ("<br/>");
            }
            return result;
        }

        /// <summary>
        /// Returns the rules whose Id appears in ids, in the order the database returns them.
        /// </summary>
        public List<CDSRule> GetListByIds(List<ObjectId> ids)
        {
            var result = _context.CDSRules.AsQueryable().Where(t => ids.Contains(t.Id)).ToList();
            return result;
        }
    }
}
