// Stand-in for the language platform's file-based memory store (Garletor.LanguagePlatform.TranslationMemoryImpl):
// one XML file holds one translation memory - its setup, fields, passwords, language resources and
// translation units. The file is read when the store opens it (and again whenever another store
// object wrote it since) and written after every change.
//
// File layout:
//   <TranslationMemoryFile version="1" nextId="...">
//     <Setup id guid name description copyright source target creationDate creationUser
//            expirationDate fuzzyIndexes recognizers lastRecomputeDate lastRecomputeSize/>
//     <Password level="Administrator|Maintenance|ReadWrite|ReadOnly" hash="SHA-256, base64"/>...
//     <Field id name type><Item id>value</Item>...</Field>...
//     <LanguageResource id guid type culture assigned>base64 data</LanguageResource>...
//     <TU id guid confirmationLevel creationDate creationUser changeDate changeUser useDate useUser useCount>
//       <Source>segment</Source><Target>segment</Target>
//       <FieldValue name type><Value>text</Value>...</FieldValue>...
//     </TU>...
//   </TranslationMemoryFile>
// Segments are written as Core.Serialization.SegmentXml writes them, dates in round-trip form.
//
// Scoring: texts are compared as words (runs of letters and digits, case ignored). The fuzzy score
// is 100 * (1 - d / n), rounded down, where d is the word edit distance between the two texts (a
// changed word costs its character edit distance divided by its length, so a misspelt word costs
// little) and n the word count of the longer text; only texts that are the same (as plain text)
// score 100, all others at most 99. A concordance score is the share of the searched words the unit
// holds, in percent. Penalties of the settings, and of the filters a unit matches, are taken off;
// results under MinScore are dropped, the rest sorted best first (stored order on a tie) and cut to
// MaxResults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.Core.Serialization;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.LanguagePlatform.TranslationMemoryImpl
{
    public class API : ITranslationMemoryService
    {
        private const string DateFormat = "o";

        private readonly object _lock = new object();
        private readonly IDictionary<string, string> _options;
        private readonly string _path;
        private DateTime _stamp;
        private TranslationMemorySetup _setup;
        private List<TranslationUnit> _units = new List<TranslationUnit>();
        private List<LanguageResource> _resources = new List<LanguageResource>();
        private List<int> _assigned = new List<int>();
        private Dictionary<TranslationMemoryFileAccessMode, string> _passwords = new Dictionary<TranslationMemoryFileAccessMode, string>();
        private int _nextId = 1;

        /// <summary>
        /// Opens the store of the file named by the "file" option. With "create" = "true" the store
        /// starts empty (CreateSchema writes the file); "pwd" is the password the user gives, read
        /// on every permission check, so later changes to the options take effect.
        /// </summary>
        public API(IDictionary<string, string> options)
        {
            _options = options;
            _path = options["file"];
            string create;
            if (!(options.TryGetValue("create", out create) && create == "true"))
            {
                Refresh();
            }
        }

        #region Memories

        /// <summary>Writes the file of an empty store.</summary>
        public void CreateSchema(object container)
        {
            lock (_lock)
            {
                _setup = null;
                _units.Clear();
                _resources.Clear();
                _assigned.Clear();
                _passwords.Clear();
                _nextId = 1;
                Save();
            }
        }

        /// <summary>Creates the memory of the store; the file holds one, so a second is refused.</summary>
        public PersistentObjectToken CreateTranslationMemory(object container, TranslationMemorySetup setup)
        {
            lock (_lock)
            {
                Refresh();
                if (_setup != null)
                {
                    throw new InvalidOperationException("The file already holds a translation memory.");
                }
                _setup = CopySetup(setup);
                _setup.ResourceId = NewToken();
                Save();
                return _setup.ResourceId;
            }
        }

        public TranslationMemorySetup[] GetTranslationMemories(object container, bool checkPermissions)
        {
            lock (_lock)
            {
                Refresh();
                if (_setup == null)
                {
                    return new TranslationMemorySetup[0];
                }
                if (checkPermissions && GetPermissions() == Permission.None)
                {
                    throw new LanguagePlatformException(ErrorCode.NoPermission, _path);
                }
                return new[] { CopySetup(_setup) };
            }
        }

        public void UpdateTranslationMemory(object container, TranslationMemorySetup setup)
        {
            lock (_lock)
            {
                Refresh();
                FieldDefinitions fields = _setup.FieldDeclarations;
                _setup = CopySetup(setup);
                _setup.FieldDeclarations = fields;
                Save();
            }
        }

        public int GetTuCount(object container, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                return _units.Count;
            }
        }

        #endregion

        #region Passwords and permissions

        /// <summary>What the password in the options grants; everything when the file has no password.</summary>
        public Permission GetPermissions(object container, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                return GetPermissions();
            }
        }

        /// <summary>What the password grants, widest level first; None when it is no password of the file.</summary>
        public Permission IsPasswordSet(object container, PersistentObjectToken tmId, string password)
        {
            lock (_lock)
            {
                Refresh();
                return Grants(password);
            }
        }

        public bool HasAdministratorPassword(object container, PersistentObjectToken tmId)
        {
            return HasPassword(TranslationMemoryFileAccessMode.Administrator);
        }

        public bool HasMaintenancePassword(object container, PersistentObjectToken tmId)
        {
            return HasPassword(TranslationMemoryFileAccessMode.Maintenance);
        }

        public bool HasReadWritePassword(object container, PersistentObjectToken tmId)
        {
            return HasPassword(TranslationMemoryFileAccessMode.ReadWrite);
        }

        public bool HasReadOnlyPassword(object container, PersistentObjectToken tmId)
        {
            return HasPassword(TranslationMemoryFileAccessMode.ReadOnly);
        }

        /// <summary>Sets the password of the level; null or empty removes it.</summary>
        public void SetAdministratorPassword(object container, PersistentObjectToken tmId, string password)
        {
            SetPassword(TranslationMemoryFileAccessMode.Administrator, password);
        }

        public void SetMaintenancePassword(object container, PersistentObjectToken tmId, string password)
        {
            SetPassword(TranslationMemoryFileAccessMode.Maintenance, password);
        }

        public void SetReadWritePassword(object container, PersistentObjectToken tmId, string password)
        {
            SetPassword(TranslationMemoryFileAccessMode.ReadWrite, password);
        }

        public void SetReadOnlyPassword(object container, PersistentObjectToken tmId, string password)
        {
            SetPassword(TranslationMemoryFileAccessMode.ReadOnly, password);
        }

        private bool HasPassword(TranslationMemoryFileAccessMode mode)
        {
            lock (_lock)
            {
                Refresh();
                return _passwords.ContainsKey(mode);
            }
        }

        private void SetPassword(TranslationMemoryFileAccessMode mode, string password)
        {
            lock (_lock)
            {
                Refresh();
                if (string.IsNullOrEmpty(password))
                {
                    _passwords.Remove(mode);
                }
                else
                {
                    _passwords[mode] = Hash(password);
                }
                Save();
            }
        }

        private Permission GetPermissions()
        {
            if (_passwords.Count == 0)
            {
                return Permission.Administrator;
            }
            string password;
            return _options.TryGetValue("pwd", out password) ? Grants(password) : Permission.None;
        }

        private Permission Grants(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return Permission.None;
            }
            string hash = Hash(password);
            foreach (TranslationMemoryFileAccessMode mode in new[] { TranslationMemoryFileAccessMode.Administrator, TranslationMemoryFileAccessMode.Maintenance, TranslationMemoryFileAccessMode.ReadWrite, TranslationMemoryFileAccessMode.ReadOnly })
            {
                string stored;
                if (_passwords.TryGetValue(mode, out stored) && stored == hash)
                {
                    return PermissionConverter.GetExplicitPermissionsInAccessMode(mode);
                }
            }
            return Permission.None;
        }

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }

        #endregion

        #region Fields

        public FieldDefinitions GetFields(object container, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                return new FieldDefinitions(_setup.FieldDeclarations);
            }
        }

        public PersistentObjectToken AddField(object container, PersistentObjectToken tmId, Field field)
        {
            lock (_lock)
            {
                Refresh();
                PersistentObjectToken token = Declare(field);
                Save();
                return token;
            }
        }

        public PersistentObjectToken[] AddFields(object container, PersistentObjectToken tmId, FieldDefinitions fields)
        {
            lock (_lock)
            {
                Refresh();
                List<PersistentObjectToken> tokens = new List<PersistentObjectToken>();
                foreach (Field field in fields)
                {
                    tokens.Add(Declare(field));
                }
                Save();
                return tokens.ToArray();
            }
        }

        public bool RemoveField(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId)
        {
            lock (_lock)
            {
                Refresh();
                Field field = FindField(fieldId);
                if (field == null)
                {
                    return false;
                }
                _setup.FieldDeclarations.Fields.Remove(field);
                foreach (TranslationUnit tu in _units)
                {
                    tu.FieldValues.RemoveAll(v => string.Equals(v.Name, field.Name, StringComparison.OrdinalIgnoreCase));
                }
                Save();
                return true;
            }
        }

        /// <summary>Renames the field and the values units hold of it.</summary>
        public void RenameField(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string name)
        {
            lock (_lock)
            {
                Refresh();
                Field field = GetField(fieldId);
                foreach (TranslationUnit tu in _units)
                {
                    FieldValue value = tu.FieldValues.Lookup(field.Name);
                    if (value != null)
                    {
                        value.Name = name;
                    }
                }
                field.Name = name;
                Save();
            }
        }

        public PersistentObjectToken AddPicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string value)
        {
            lock (_lock)
            {
                Refresh();
                PicklistField field = GetPicklistField(fieldId);
                PicklistItem item = field.Picklist.Lookup(value);
                if (item == null)
                {
                    item = field.Picklist.Add(value);
                    item.ID = _nextId++;
                    Save();
                }
                return new PersistentObjectToken(item.ID.Value, Guid.Empty);
            }
        }

        public void RemovePicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string value)
        {
            lock (_lock)
            {
                Refresh();
                GetPicklistField(fieldId).Picklist.RemoveAll(i => string.Equals(i.Name, value, StringComparison.OrdinalIgnoreCase));
                Save();
            }
        }

        public void RenamePicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string previousName, string newName)
        {
            lock (_lock)
            {
                Refresh();
                PicklistItem item = GetPicklistField(fieldId).Picklist.Lookup(previousName);
                if (item == null)
                {
                    throw new LanguagePlatformException(ErrorCode.ResourceNotFound, previousName);
                }
                item.Name = newName;
                Save();
            }
        }

        private PersistentObjectToken Declare(Field field)
        {
            if (_setup.FieldDeclarations.Lookup(field.Name) != null)
            {
                throw new ArgumentException("The memory already has a field " + field.Name + ".");
            }
            Field stored = field.Clone();
            stored.ResourceId = NewToken();
            PicklistField list = stored as PicklistField;
            if (list != null)
            {
                list.Picklist.ForEach(i => i.ID = _nextId++);
            }
            _setup.FieldDeclarations.Add(stored);
            return stored.ResourceId;
        }

        private Field FindField(PersistentObjectToken fieldId)
        {
            return fieldId == null ? null : _setup.FieldDeclarations.Fields.Find(f => f.ResourceId.Id == fieldId.Id);
        }

        private Field GetField(PersistentObjectToken fieldId)
        {
            Field field = FindField(fieldId);
            if (field == null)
            {
                throw new LanguagePlatformException(ErrorCode.ResourceNotFound, "field " + fieldId);
            }
            return field;
        }

        private PicklistField GetPicklistField(PersistentObjectToken fieldId)
        {
            PicklistField field = GetField(fieldId) as PicklistField;
            if (field == null)
            {
                throw new LanguagePlatformException(ErrorCode.FieldValueTypeMismatch, "field " + fieldId);
            }
            return field;
        }

        #endregion

        #region Language resources

        public LanguageResource[] GetLanguageResources(object container, bool includeData)
        {
            lock (_lock)
            {
                Refresh();
                return _resources.ConvertAll(r => new LanguageResource { ResourceId = r.ResourceId, Type = r.Type, Culture = r.Culture, Data = includeData ? r.Data : null }).ToArray();
            }
        }

        public PersistentObjectToken CreateLanguageResource(object container, LanguageResource resource)
        {
            lock (_lock)
            {
                Refresh();
                LanguageResource stored = new LanguageResource { ResourceId = NewToken(), Type = resource.Type, Culture = resource.Culture, Data = resource.Data };
                _resources.Add(stored);
                Save();
                return stored.ResourceId;
            }
        }

        public void UpdateLanguageResource(object container, LanguageResource resource)
        {
            lock (_lock)
            {
                Refresh();
                LanguageResource stored = GetResource(resource.ResourceId);
                stored.Type = resource.Type;
                stored.Culture = resource.Culture;
                stored.Data = resource.Data;
                Save();
            }
        }

        public void DeleteLanguageResource(object container, PersistentObjectToken resourceId)
        {
            lock (_lock)
            {
                Refresh();
                _resources.Remove(GetResource(resourceId));
                _assigned.Remove(resourceId.Id);
                Save();
            }
        }

        public void AssignLanguageResourceToTranslationMemory(object container, PersistentObjectToken resourceId, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                GetResource(resourceId);
                if (!_assigned.Contains(resourceId.Id))
                {
                    _assigned.Add(resourceId.Id);
                    Save();
                }
            }
        }

        public void UnassignLanguageResourceFromTranslationMemory(object container, PersistentObjectToken resourceId, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                if (_assigned.Remove(resourceId.Id))
                {
                    Save();
                }
            }
        }

        private LanguageResource GetResource(PersistentObjectToken resourceId)
        {
            LanguageResource resource = _resources.Find(r => r.ResourceId.Id == resourceId.Id);
            if (resource == null)
            {
                throw new LanguagePlatformException(ErrorCode.ResourceNotFound, "language resource " + resourceId);
            }
            return resource;
        }

        #endregion

        #region Translation units

        public TranslationUnit GetTranslationUnit(object container, PersistentObjectToken tmId, PersistentObjectToken tuId)
        {
            lock (_lock)
            {
                Refresh();
                TranslationUnit tu = FindUnit(tuId);
                return tu == null ? null : Copy(tu);
            }
        }

        public TranslationUnit[] GetTranslationUnits(object container, PersistentObjectToken tmId, ref RegularIterator iterator)
        {
            lock (_lock)
            {
                Refresh();
                int max = iterator.MaxCount > 0 ? iterator.MaxCount : 100;
                List<TranslationUnit> page = new List<TranslationUnit>();
                foreach (TranslationUnit tu in _units)
                {
                    if (page.Count >= max)
                    {
                        break;
                    }
                    if (tu.ResourceId.Id <= iterator.PositionFrom)
                    {
                        continue;
                    }
                    iterator.PositionFrom = tu.ResourceId.Id;
                    iterator.ProcessedTranslationUnits++;
                    if (iterator.Filter == null || iterator.Filter.Evaluate(tu))
                    {
                        page.Add(Copy(tu));
                    }
                }
                return page.ToArray();
            }
        }

        /// <summary>
        /// Adds the units. A unit with the source and target of a stored one is merged into it (its
        /// change date and user and new field values are taken; with IncrementUsageCount its usage
        /// count goes up); an empty source or target is an error. The project settings' field values
        /// are set on every unit; values of undeclared fields are dropped, or (with
        /// NewFieldsOption.AddToSetup) declare their field.
        /// </summary>
        public ImportResult[] AddTranslationUnits(object container, PersistentObjectToken tmId, TranslationUnit[] tus, ImportSettings settings)
        {
            lock (_lock)
            {
                Refresh();
                List<ImportResult> results = new List<ImportResult>();
                foreach (TranslationUnit tu in tus)
                {
                    results.Add(Add(Copy(tu), settings));
                }
                Save();
                return results.ToArray();
            }
        }

        /// <summary>Replaces the stored units of the same ids with the given ones.</summary>
        public ImportResult[] UpdateTranslationUnits(object container, PersistentObjectToken tmId, TranslationUnit[] tus)
        {
            lock (_lock)
            {
                Refresh();
                List<ImportResult> results = new List<ImportResult>();
                foreach (TranslationUnit tu in tus)
                {
                    int index = tu.ResourceId == null ? -1 : _units.FindIndex(u => u.ResourceId.Id == tu.ResourceId.Id);
                    if (index < 0)
                    {
                        results.Add(new ImportResult(TranslationMemory.Action.Error, ErrorCode.ResourceNotFound, tu.ResourceId));
                        continue;
                    }
                    TranslationUnit stored = Copy(tu);
                    stored.ResourceId = _units[index].ResourceId;
                    _units[index] = stored;
                    results.Add(new ImportResult(TranslationMemory.Action.Overwrite, ErrorCode.OK, stored.ResourceId));
                }
                Save();
                return results.ToArray();
            }
        }

        public int DeleteTranslationUnits(object container, PersistentObjectToken tmId, PersistentObjectToken[] tuIds)
        {
            lock (_lock)
            {
                Refresh();
                int count = 0;
                foreach (PersistentObjectToken tuId in tuIds)
                {
                    TranslationUnit tu = FindUnit(tuId);
                    if (tu != null && _units.Remove(tu))
                    {
                        count++;
                    }
                }
                Save();
                return count;
            }
        }

        public int DeleteAllTranslationUnits(object container, PersistentObjectToken tmId)
        {
            lock (_lock)
            {
                Refresh();
                int count = _units.Count;
                _units.Clear();
                Save();
                return count;
            }
        }

        private ImportResult Add(TranslationUnit tu, ImportSettings settings)
        {
            if (tu.SourceSegment == null || tu.SourceSegment.Elements.Count == 0 || tu.SourceSegment.ToPlain().Trim().Length == 0 && !tu.SourceSegment.HasTags)
            {
                return new ImportResult(TranslationMemory.Action.Error, ErrorCode.EmptySourceSegment, null);
            }
            if (tu.TargetSegment == null || tu.TargetSegment.Elements.Count == 0 || tu.TargetSegment.ToPlain().Trim().Length == 0 && !tu.TargetSegment.HasTags)
            {
                return new ImportResult(TranslationMemory.Action.Error, ErrorCode.EmptyTargetSegment, null);
            }
            if (settings != null && settings.ProjectSettings != null)
            {
                foreach (FieldValue value in settings.ProjectSettings)
                {
                    tu.FieldValues.RemoveAll(v => string.Equals(v.Name, value.Name, StringComparison.OrdinalIgnoreCase));
                    tu.FieldValues.Add(value);
                }
            }
            foreach (FieldValue value in tu.FieldValues.ToArray())
            {
                if (_setup.FieldDeclarations.Lookup(value.Name) != null)
                {
                    continue;
                }
                if (settings != null && settings.NewFields == ImportSettings.NewFieldsOption.AddToSetup)
                {
                    Declare(value.ValueType == FieldValueType.SinglePicklist || value.ValueType == FieldValueType.MultiplePicklist
                        ? new PicklistField(value.Name, value.ValueType) : new Field(value.Name, value.ValueType));
                }
                else
                {
                    tu.FieldValues.Remove(value);
                }
            }
            SystemFields s = tu.SystemFields;
            TranslationUnit existing = _units.Find(u => u.SourceSegment.ToString() == tu.SourceSegment.ToString() && u.TargetSegment.ToString() == tu.TargetSegment.ToString());
            if (existing != null)
            {
                if (s.ChangeDate != default(DateTime))
                {
                    existing.SystemFields.ChangeDate = s.ChangeDate;
                    existing.SystemFields.ChangeUser = s.ChangeUser;
                }
                foreach (FieldValue value in tu.FieldValues)
                {
                    existing.FieldValues.RemoveAll(v => string.Equals(v.Name, value.Name, StringComparison.OrdinalIgnoreCase));
                    existing.FieldValues.Add(value);
                }
                if (settings != null && settings.IncrementUsageCount)
                {
                    existing.SystemFields.UseCount++;
                    existing.SystemFields.UseDate = DateTime.Now;
                }
                return new ImportResult(TranslationMemory.Action.Merge, ErrorCode.OK, existing.ResourceId);
            }
            if (s.CreationDate == default(DateTime))
            {
                s.CreationDate = DateTime.Now;
            }
            if (s.CreationUser == null)
            {
                s.CreationUser = Environment.UserName;
            }
            if (s.ChangeDate == default(DateTime))
            {
                s.ChangeDate = s.CreationDate;
                s.ChangeUser = s.CreationUser;
            }
            tu.ResourceId = NewToken();
            _units.Add(tu);
            return new ImportResult(TranslationMemory.Action.Add, ErrorCode.OK, tu.ResourceId);
        }

        private TranslationUnit FindUnit(PersistentObjectToken tuId)
        {
            if (tuId == null)
            {
                return null;
            }
            return _units.Find(u => tuId.Id != 0 ? u.ResourceId.Id == tuId.Id : u.ResourceId.Guid == tuId.Guid);
        }

        #endregion

        #region Search

        /// <summary>Searches the segment: fuzzy, exact, or (in a concordance mode) for its words.</summary>
        public SearchResults SearchSegment(object container, PersistentObjectToken tmId, SearchSettings settings, Segment segment)
        {
            lock (_lock)
            {
                Refresh();
                if (settings.Mode == SearchMode.ConcordanceSearch || settings.Mode == SearchMode.TargetConcordanceSearch)
                {
                    return Concordance(settings, segment);
                }
                List<string> words = Words(segment.ToPlain());
                return Collect(settings, segment, tu =>
                {
                    int score = Similarity(segment.ToPlain(), words, tu.SourceSegment.ToPlain());
                    return settings.Mode == SearchMode.ExactSearch && score < 100 ? 0 : score;
                });
            }
        }

        /// <summary>Searches the text; an empty text finds nothing.</summary>
        public SearchResults SearchText(object container, PersistentObjectToken tmId, SearchSettings settings, string text)
        {
            CultureInfo culture;
            lock (_lock)
            {
                Refresh();
                culture = _setup.LanguageDirection.SourceCulture;
            }
            Segment segment = new Segment(culture);
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return new SearchResults { SourceSegment = segment };
            }
            segment.Add(text);
            return SearchSegment(container, tmId, settings, segment);
        }

        private SearchResults Concordance(SearchSettings settings, Segment segment)
        {
            bool target = settings.Mode == SearchMode.TargetConcordanceSearch;
            List<string> words = Words(segment.ToPlain()).Distinct().ToList();
            return Collect(settings, segment, tu =>
            {
                if (words.Count == 0)
                {
                    return 0;
                }
                List<string> held = Words((target ? tu.TargetSegment : tu.SourceSegment).ToPlain());
                return words.FindAll(held.Contains).Count * 100 / words.Count;
            });
        }

        private SearchResults Collect(SearchSettings settings, Segment segment, Func<TranslationUnit, int> score)
        {
            List<SearchResult> found = new List<SearchResult>();
            foreach (TranslationUnit tu in _units)
            {
                if (settings.HardFilter != null && !settings.HardFilter.Evaluate(tu))
                {
                    continue;
                }
                int baseScore = score(tu);
                if (baseScore <= 0)
                {
                    continue;
                }
                SearchResult result = new SearchResult(Copy(tu));
                result.ScoringResult.BaseScore = baseScore;
                result.ScoringResult.AppliedPenalties.AddRange(settings.Penalties);
                foreach (Filter filter in settings.Filters)
                {
                    if (filter.FilterExpression.Evaluate(tu))
                    {
                        result.ScoringResult.AppliedPenalties.Add(new Penalty(PenaltyType.FilterPenalty, filter.Penalty));
                    }
                }
                if (result.ScoringResult.Match >= settings.MinScore)
                {
                    found.Add(result);
                }
            }
            // OrderByDescending is a stable sort, so equal scores keep the stored order.
            IEnumerable<SearchResult> best = found.OrderByDescending(r => r.ScoringResult.Match);
            SearchResults results = new SearchResults { SourceSegment = segment };
            results.AddRange(settings.MaxResults > 0 ? best.Take(settings.MaxResults) : best);
            return results;
        }

        private static List<string> Words(string text)
        {
            List<string> words = new List<string>();
            foreach (Match match in Regex.Matches(text, @"[\p{L}\p{N}]+"))
            {
                words.Add(match.Value.ToLowerInvariant());
            }
            return words;
        }

        private static int Similarity(string plain, List<string> words, string otherPlain)
        {
            if (plain == otherPlain)
            {
                return 100;
            }
            List<string> other = Words(otherPlain);
            int n = Math.Max(words.Count, other.Count);
            if (n == 0)
            {
                return 0;
            }
            double[,] d = new double[words.Count + 1, other.Count + 1];
            for (int i = 0; i <= words.Count; i++)
            {
                d[i, 0] = i;
            }
            for (int j = 0; j <= other.Count; j++)
            {
                d[0, j] = j;
            }
            for (int i = 1; i <= words.Count; i++)
            {
                for (int j = 1; j <= other.Count; j++)
                {
                    double change = (double)EditDistance(words[i - 1], other[j - 1]) / Math.Max(words[i - 1].Length, other[j - 1].Length);
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + change);
                }
            }
            return Math.Min(99, (int)Math.Floor(100 * (1 - d[words.Count, other.Count] / n)));
        }

        private static int EditDistance(string a, string b)
        {
            int[] previous = new int[b.Length + 1];
            int[] current = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
            {
                previous[j] = j;
            }
            for (int i = 1; i <= a.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    current[j] = Math.Min(Math.Min(previous[j] + 1, current[j - 1] + 1), previous[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[b.Length];
        }

        #endregion

        #region File

        private PersistentObjectToken NewToken()
        {
            return new PersistentObjectToken(_nextId++, Guid.NewGuid());
        }

        /// <summary>Reads the file again when it changed since this store last read or wrote it.</summary>
        private void Refresh()
        {
            FileInfo file = new FileInfo(_path);
            if (!file.Exists || file.LastWriteTimeUtc == _stamp)
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(_path);
            XmlElement root = document.DocumentElement;
            _nextId = Int(root, "nextId");
            _setup = null;
            _units = new List<TranslationUnit>();
            _resources = new List<LanguageResource>();
            _assigned = new List<int>();
            _passwords = new Dictionary<TranslationMemoryFileAccessMode, string>();
            foreach (XmlElement element in root.ChildNodes.Elements())
            {
                switch (element.Name)
                {
                    case "Setup": _setup = ReadSetup(element); break;
                    case "Password": _passwords[(TranslationMemoryFileAccessMode)Enum.Parse(typeof(TranslationMemoryFileAccessMode), element.GetAttribute("level"))] = element.GetAttribute("hash"); break;
                    case "Field": _setup.FieldDeclarations.Add(ReadField(element)); break;
                    case "LanguageResource": ReadResource(element); break;
                    case "TU": _units.Add(ReadUnit(element)); break;
                }
            }
            _stamp = file.LastWriteTimeUtc;
        }

        private void Save()
        {
            string temp = _path + ".tmp";
            using (XmlWriter writer = XmlWriter.Create(temp, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("TranslationMemoryFile");
                writer.WriteAttributeString("version", "1");
                writer.WriteAttributeString("nextId", _nextId.ToString(CultureInfo.InvariantCulture));
                writer.WriteWhitespace("\n");
                if (_setup != null)
                {
                    WriteSetup(writer, _setup);
                    foreach (KeyValuePair<TranslationMemoryFileAccessMode, string> password in _passwords)
                    {
                        writer.WriteStartElement("Password");
                        writer.WriteAttributeString("level", password.Key.ToString());
                        writer.WriteAttributeString("hash", password.Value);
                        writer.WriteEndElement();
                        writer.WriteWhitespace("\n");
                    }
                    foreach (Field field in _setup.FieldDeclarations)
                    {
                        WriteField(writer, field);
                    }
                }
                foreach (LanguageResource resource in _resources)
                {
                    writer.WriteStartElement("LanguageResource");
                    WriteToken(writer, resource.ResourceId);
                    writer.WriteAttributeString("type", resource.Type.ToString());
                    writer.WriteAttributeString("culture", resource.Culture == null ? "" : resource.Culture.Name);
                    writer.WriteAttributeString("assigned", _assigned.Contains(resource.ResourceId.Id) ? "true" : "false");
                    writer.WriteString(resource.Data == null ? "" : Convert.ToBase64String(resource.Data));
                    writer.WriteEndElement();
                    writer.WriteWhitespace("\n");
                }
                foreach (TranslationUnit tu in _units)
                {
                    WriteUnit(writer, tu);
                }
                writer.WriteEndElement();
            }
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
            File.Move(temp, _path);
            _stamp = new FileInfo(_path).LastWriteTimeUtc;
        }

        private static void WriteSetup(XmlWriter writer, TranslationMemorySetup setup)
        {
            writer.WriteStartElement("Setup");
            WriteToken(writer, setup.ResourceId);
            Attribute(writer, "name", setup.Name);
            Attribute(writer, "description", setup.Description);
            Attribute(writer, "copyright", setup.Copyright);
            Attribute(writer, "source", setup.LanguageDirection.SourceCultureName);
            Attribute(writer, "target", setup.LanguageDirection.TargetCultureName);
            Attribute(writer, "creationDate", setup.CreationDate.ToString(DateFormat, CultureInfo.InvariantCulture));
            Attribute(writer, "creationUser", setup.CreationUser);
            if (setup.ExpirationDate.HasValue)
            {
                Attribute(writer, "expirationDate", setup.ExpirationDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
            Attribute(writer, "fuzzyIndexes", setup.FuzzyIndexes.ToString());
            Attribute(writer, "recognizers", setup.Recognizers.ToString());
            if (setup.LastRecomputeDate.HasValue)
            {
                Attribute(writer, "lastRecomputeDate", setup.LastRecomputeDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
            if (setup.LastRecomputeSize.HasValue)
            {
                Attribute(writer, "lastRecomputeSize", setup.LastRecomputeSize.Value.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
            writer.WriteWhitespace("\n");
        }

        private static TranslationMemorySetup ReadSetup(XmlElement element)
        {
            TranslationMemorySetup setup = new TranslationMemorySetup();
            setup.ResourceId = ReadToken(element);
            setup.Name = Text(element, "name");
            setup.Description = Text(element, "description");
            setup.Copyright = Text(element, "copyright");
            setup.LanguageDirection = new LanguagePair(CultureInfo.GetCultureInfo(element.GetAttribute("source")), CultureInfo.GetCultureInfo(element.GetAttribute("target")));
            setup.CreationDate = Date(element, "creationDate");
            setup.CreationUser = Text(element, "creationUser");
            setup.ExpirationDate = element.HasAttribute("expirationDate") ? Date(element, "expirationDate") : (DateTime?)null;
            setup.FuzzyIndexes = (FuzzyIndexes)Enum.Parse(typeof(FuzzyIndexes), element.GetAttribute("fuzzyIndexes"));
            setup.Recognizers = (BuiltinRecognizers)Enum.Parse(typeof(BuiltinRecognizers), element.GetAttribute("recognizers"));
            setup.LastRecomputeDate = element.HasAttribute("lastRecomputeDate") ? Date(element, "lastRecomputeDate") : (DateTime?)null;
            setup.LastRecomputeSize = element.HasAttribute("lastRecomputeSize") ? Int(element, "lastRecomputeSize") : (int?)null;
            return setup;
        }

        private static TranslationMemorySetup CopySetup(TranslationMemorySetup setup)
        {
            return new TranslationMemorySetup
            {
                ResourceId = setup.ResourceId,
                Name = setup.Name,
                Description = setup.Description,
                Copyright = setup.Copyright,
                LanguageDirection = setup.LanguageDirection,
                CreationDate = setup.CreationDate,
                CreationUser = setup.CreationUser,
                ExpirationDate = setup.ExpirationDate,
                FuzzyIndexes = setup.FuzzyIndexes,
                Recognizers = setup.Recognizers,
                LastRecomputeDate = setup.LastRecomputeDate,
                LastRecomputeSize = setup.LastRecomputeSize,
                FieldDeclarations = new FieldDefinitions(setup.FieldDeclarations)
            };
        }

        private static void WriteField(XmlWriter writer, Field field)
        {
            writer.WriteStartElement("Field");
            WriteToken(writer, field.ResourceId);
            writer.WriteAttributeString("name", field.Name);
            writer.WriteAttributeString("type", field.ValueType.ToString());
            PicklistField list = field as PicklistField;
            if (list != null)
            {
                foreach (PicklistItem item in list.Picklist)
                {
                    writer.WriteStartElement("Item");
                    if (item.ID.HasValue)
                    {
                        writer.WriteAttributeString("id", item.ID.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    writer.WriteString(item.Name);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteWhitespace("\n");
        }

        private static Field ReadField(XmlElement element)
        {
            FieldValueType type = (FieldValueType)Enum.Parse(typeof(FieldValueType), element.GetAttribute("type"));
            Field field;
            if (type == FieldValueType.SinglePicklist || type == FieldValueType.MultiplePicklist)
            {
                PicklistField list = new PicklistField(element.GetAttribute("name"), type);
                foreach (XmlElement item in element.ChildNodes.Elements())
                {
                    list.Picklist.Add(new PicklistItem(item.InnerText) { ID = item.HasAttribute("id") ? Int(item, "id") : (int?)null });
                }
                field = list;
            }
            else
            {
                field = new Field(element.GetAttribute("name"), type);
            }
            field.ResourceId = ReadToken(element);
            return field;
        }

        private void ReadResource(XmlElement element)
        {
            LanguageResource resource = new LanguageResource();
            resource.ResourceId = ReadToken(element);
            resource.Type = (LanguageResourceType)Enum.Parse(typeof(LanguageResourceType), element.GetAttribute("type"));
            resource.Culture = element.GetAttribute("culture").Length == 0 ? null : CultureInfo.GetCultureInfo(element.GetAttribute("culture"));
            resource.Data = Convert.FromBase64String(element.InnerText);
            _resources.Add(resource);
            if (element.GetAttribute("assigned") == "true")
            {
                _assigned.Add(resource.ResourceId.Id);
            }
        }

        private static void WriteUnit(XmlWriter writer, TranslationUnit tu)
        {
            SystemFields s = tu.SystemFields;
            writer.WriteStartElement("TU");
            WriteToken(writer, tu.ResourceId);
            Attribute(writer, "confirmationLevel", tu.ConfirmationLevel.ToString());
            Attribute(writer, "creationDate", s.CreationDate.ToString(DateFormat, CultureInfo.InvariantCulture));
            Attribute(writer, "creationUser", s.CreationUser);
            Attribute(writer, "changeDate", s.ChangeDate.ToString(DateFormat, CultureInfo.InvariantCulture));
            Attribute(writer, "changeUser", s.ChangeUser);
            Attribute(writer, "useDate", s.UseDate.ToString(DateFormat, CultureInfo.InvariantCulture));
            Attribute(writer, "useUser", s.UseUser);
            Attribute(writer, "useCount", s.UseCount.ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("Source");
            Attribute(writer, "culture", tu.SourceSegment.Culture == null ? "" : tu.SourceSegment.Culture.Name);
            SegmentXml.Write(writer, tu.SourceSegment);
            writer.WriteEndElement();
            writer.WriteStartElement("Target");
            Attribute(writer, "culture", tu.TargetSegment.Culture == null ? "" : tu.TargetSegment.Culture.Name);
            SegmentXml.Write(writer, tu.TargetSegment);
            writer.WriteEndElement();
            foreach (FieldValue value in tu.FieldValues)
            {
                writer.WriteStartElement("FieldValue");
                writer.WriteAttributeString("name", value.Name);
                writer.WriteAttributeString("type", value.ValueType.ToString());
                foreach (string text in value.GetValues())
                {
                    writer.WriteElementString("Value", text);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteWhitespace("\n");
        }

        private static TranslationUnit ReadUnit(XmlElement element)
        {
            TranslationUnit tu = new TranslationUnit();
            SystemFields s = tu.SystemFields;
            tu.ResourceId = ReadToken(element);
            tu.ConfirmationLevel = (TranslationUnitConfirmationLevel)Enum.Parse(typeof(TranslationUnitConfirmationLevel), element.GetAttribute("confirmationLevel"));
            s.CreationDate = Date(element, "creationDate");
            s.CreationUser = Text(element, "creationUser");
            s.ChangeDate = Date(element, "changeDate");
            s.ChangeUser = Text(element, "changeUser");
            s.UseDate = Date(element, "useDate");
            s.UseUser = Text(element, "useUser");
            s.UseCount = Int(element, "useCount");
            foreach (XmlElement child in element.ChildNodes.Elements())
            {
                if (child.Name == "Source" || child.Name == "Target")
                {
                    CultureInfo culture = child.GetAttribute("culture").Length == 0 ? null : CultureInfo.GetCultureInfo(child.GetAttribute("culture"));
                    using (XmlReader reader = new XmlNodeReader(child))
                    {
                        reader.MoveToContent();
                        Segment segment = SegmentXml.Read(reader, culture);
                        if (child.Name == "Source")
                        {
                            tu.SourceSegment = segment;
                        }
                        else
                        {
                            tu.TargetSegment = segment;
                        }
                    }
                }
                else if (child.Name == "FieldValue")
                {
                    FieldValue value = FieldValue.Create(child.GetAttribute("name"), (FieldValueType)Enum.Parse(typeof(FieldValueType), child.GetAttribute("type")));
                    foreach (XmlElement text in child.ChildNodes.Elements())
                    {
                        value.Add(text.InnerText);
                    }
                    tu.FieldValues.Add(value);
                }
            }
            return tu;
        }

        /// <summary>A copy of the unit that shares nothing with it.</summary>
        private static TranslationUnit Copy(TranslationUnit tu)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                WriteUnit(writer, tu);
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml.ToString());
            return ReadUnit(document.DocumentElement);
        }

        private static void WriteToken(XmlWriter writer, PersistentObjectToken token)
        {
            if (token == null)
            {
                return;
            }
            writer.WriteAttributeString("id", token.Id.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("guid", token.Guid.ToString());
        }

        private static PersistentObjectToken ReadToken(XmlElement element)
        {
            return element.HasAttribute("id") ? new PersistentObjectToken(Int(element, "id"), new Guid(element.GetAttribute("guid"))) : null;
        }

        private static void Attribute(XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteAttributeString(name, value);
            }
        }

        private static string Text(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static int Int(XmlElement element, string name)
        {
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static DateTime Date(XmlElement element, string name)
        {
            return DateTime.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        #endregion
    }

    internal static class XmlNodeListExtensions
    {
        /// <summary>The element children of the list.</summary>
        public static IEnumerable<XmlElement> Elements(this XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    yield return element;
                }
            }
        }
    }
}
