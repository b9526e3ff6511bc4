/*
 * Holds program-wide settings as public static fields of one class: file and directory names, file
 * extensions, lookup key names, numeric limits and thresholds. None of the fields is const or
 * readonly, so any code can reassign one at runtime and every later reader sees the new value.
 * There is no instance state and no initialisation order to follow, since all values are fixed by
 * their field initialisers.
 */
namespace Settings
{
    public class CommonSettings
    {
        /// <summary>
        /// Bare file names with no directory part; they resolve against whatever base path a caller
        /// joins them with.
        /// </summary>
        public static string SpecificConfigFileName = "specific.xml";
        public static string TwitterGrabberKeywordsFileName = "Keywords.xml";
        public static string RuleStatisticsFileName = "rulestatistics.xml";
        public static string RuleFileName = "rules.xml";

        /// <summary>
        /// Absolute paths, unlike the bare names above, so these only resolve on a machine with the
        /// same drive and folder layout.
        /// </summary>
        public static string KeywordsForTests = "F:\\dev\\devbetas\\keywordsfortests\\Keywords.xml";
        public static string RulesForTests = "F:\\dev\\devbetas\\sources01\\Projects\\_build\\rules.xml";

        public static string PostaggerDirectory = "C:\\Temp\\stanford-postagger-full-2014-10-26\\stanford-postagger-full-2014-10-26";
        public static string NERDirectory = "c:\\Temp\\stanford-ner-2015-01-29\\stanford-ner-2015-01-30\\";

        /// <summary>
        /// Only prefixes: the full name a caller uses is built by appending something to these
        /// strings.
        /// </summary>
        public static string GrabMutexNamePrefix = "grabMutex";
        public static string ReviewMutexNamePrefix = "reviewMutex";

        public static string WordpressUserNameNode = "wordpressusername";
        public static string WordpressPasswordNode = "wordpresspassword";
        public static string EmailSubjectPrefixNode = "emailsubjectprefix";
        public static string WordpressSiteNameNode = "wordpresssitename";
        /// <summary>
        /// Extensions are stored without a leading dot (DataFileExt is "cap"), so a caller building
        /// a file name by string concatenation has to add the dot itself.
        /// </summary>
        public static string TwitterPostFileExt = "twitter";
        public static string ShortDescriptionFileExt = "shortdescr";
        public static string LongDescriptionFileExt = "longdescr";
        public static string DataFileExt = "cap";
        public static string TagsFileExt = "tags";
        public static string MetaFileExt = "meta";
        public static string TextFileExt = "cleartext";
        public static string MetaMetaFileNode = "meta";
        public static string OctoMetaFileNode = "octo";
        public static string ShortDescrDelimiter = "1648538299";
        /// <summary>
        /// Directory names are relative, with no separators, so each one names a folder under
        /// whatever root a caller combines it with.
        /// </summary>
        public static string DataDirectory = "data";
        public static string GrabbedDirectory = "grabbeddata";
        public static string PostedDirectory = "posted";
        public static string DataToPostDirectory = "datatopost";
        public static string DataToReviewDirectory = "datatoreview";
        public static string DataToProcessDirectory = "datatoprocess";
        /// <summary>
        /// A 50 ms period gives at most 20 runs per second for a loop or timer that uses it.
        /// </summary>
        public static int DataProcessorPeriodMilliseconds = 50;
        public static string TriggeredRulePrefixNodeName = "rule";
        public static string TriggeredRuleNameNodeName = "triggeredrule";
        public static string TriggeredRuleTypeNodeName = "triggeredruletype";
        public static string TriggeredKeywordTypeNodeName = "triggeredkeywordtype";
        public static string ReivewLogsDirectory = "F:\\dev\\devbetas\\reviewed";

        public static string WordpressPosterDelimiter = "<DELIMITER>";

        public static string TwitterPosterLinkStub = "***********************";

        public static int MaxTwitterPostLength = 140;

        /// <summary>
        /// A .NET custom date-time format in which every field is zero-padded to a fixed width and
        /// the fields run from year down to milliseconds. Names made with it therefore sort as
        /// plain strings in time order while years have four digits, and the fff part separates
        /// names that are at least a millisecond apart.
        /// </summary>
        public static string GrabbedFileNameFormat = "yyyy_MM_dd-HH_mm_ss_fff";

        public static string NotificationFromEmailNode = "NotificationFromEmail";
        public static string NotificationFromPasswordNode = "NotificationFromPassword";
        public static string NotificationToEmailNode = "NotificationToEmail";

        /// <summary>
        /// Hashtag limits as plain counts: at most 3 tags, and a minimum text length of 350.
        /// </summary>
        public static int MaxHashtagCount = 3;
        public static int MinTextLengthForHashtagGeneration = 350;

        public static string EmbedlyApiKey = "YOUR_EMBEDLY_API_KEY";

        /// <summary>
        /// Levenshtein distance counts single-character insertions, deletions and substitutions, so
        /// the 30 here and the 10 in MaxLevenshteinDistanceAfterExtraction are counts of such
        /// edits.
        /// </summary>
        public static int DuplicationLevenshteinDistanceThreshold = 30;
        public static int DuplicationDaysToWait = 7;

        public static int SummarizerDisplayLines = 3;

        public static int SummarizerDisplayPercent = 0;

        public static string MetaFileIsresolvedurlNode = "isresolvedurl";

        public static string UnshortenItApiKey = "YOUR_UNSHORTENIT_API_KEY";

        public static int LongDescrMinLength = 200;

        public static int RulePreprocessorWSDepth = 5;

        public static int MaxLevenshteinDistanceAfterExtraction = 10;

        public static string PostPeriodSecondsNode = "PostPeriodSeconds";
        public static string UserAccessTokenNodeName = "userAccessToken";
        public static string UserAccessSecretNodeName = "userAccessSecret";
        public static string ConsumerKeyNodeName = "consumerKey";
        public static string ConsumerSecretNodeName = "consumerSecret";
        public static string TwitterAccounNodeName = "account";

        public static string ThanksForFollowTextNodeName = "ThanksForFollowText";
        public static string TextPostTemplateNodeName = "TextPostTemplate";
        public static string AdLinkNodeName = "AdLink";
        public static string ProxyStringNodeName = "ProxyString";

        public static string KeywordsProductType = "producttype";
        public static string KeywordsState = "state";
        public static string KeywordsAction = "action";

        public static string KeywordsExperimentProductType = "producttypeexp";
        public static string KeywordsExperimentState = "stateexp";
        public static string KeywordsExperimentAction = "actionexp";

        public static int IssuerPlaceholderPartsCount = 6;
        public static int ModelnamePlaceholderPartsCount = 6;

        public static string OctosDirectoryName = "octos";

        /// <summary>
        /// Test directory and source file names; the file names carry their ".cs" extension with
        /// the dot, unlike the extension fields above.
        /// </summary>
        public static string TestDirectoryName = "EntityExtractor.Test";
        public static string ExtractorMatchRulesTestName = "ExtractorMatchRulesTest.cs";
        public static string ExtractorNonMatchTestName = "ExtractorNonMatchTest.cs";
        public static string ExtractorSemiMatchTestName = "ExtractorSemiMatchTest.cs";
    }
}
