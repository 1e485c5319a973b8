/*
 * Holds the game's fixed text: constant strings (some literal display words, others short
 * identifiers), mission tables, a server error code list, gender and country lists and a
 * locale-to-country map. GetMissionDescription pairs a mission's description key from
 * missionDescriptions with the score formatted for that mission type. GetServerErrorMsg turns a
 * server error code into a message key. GetMsgActionButtonKey picks a button label for a
 * MsgAction. The methods keep no state of their own. The only shared state is the public static
 * collections, which static field initializers build before first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Strings
{
    /// <summary>
    /// Because these are const, each use is copied into the calling code at compile time, so a
    /// changed value only reaches callers that are rebuilt. A value does not always equal its field
    /// name: iab_cannot_load_products holds "iab_cannot_load_funds", iab_purchase_queued holds
    /// "iab_queued" and server_busy_msg holds "server_bussy_msg". Anything matched against these
    /// strings must use the value, not the name. Several fields also share one value, such as
    /// drift_text and drift_text_upper, or follow_twitter_title and like_us_title.
    /// </summary>
    public const string
        painted_text = "PAINTED",
        paint_text = "PAINT",

        //Replay / Ghost
        no_replays_msg = "no_replays_msg",
        cannot_delete_replay = "cannot_delete_replay",
        replay_not_found = "replay_not_found",
        cannot_challenge_replay = "cannot_challenge_replay",
        paused_recording_text = "paused_recording_text",
        recording_text = "recording_text",

        //Alert/Iap validation messages
        insufficient_funds = "insufficient_funds",
        iab_cannot_load_products = "iab_cannot_load_funds",
        iab_purchase_failed = "iab_purchase_failed",
        iab_purchase_succeed = "iab_purchase_succeed",
        iab_purchase_cancelled = "iab_purchase_cancelled",
        iab_purchase_queued = "iab_queued",
        operation_cancelled = "operation_cancelled",
        operation_failed = "operation_failed",
        operation_succeed = "operation_succeed",

        //Updating status messages
        updating_funds = "Updating funds...",

        //Reset profile
        are_you_sure_title = "are_you_sure_title",
        profile_will_reset_msg = "profile_will_reset_msg",
        resetting_profile = "resetting_profile",
        creating_new_profile = "creating_new_profile",
        profile_resetted = "profile_resetted",

        //Challenge
        challenger_game_limit_title = "challenger_game_limit_title",
        challenger_game_limit_msg = "challenger_game_limit_msg",
        challenge_sent_title = "challenge_sent_title",
        challenge_sent_msg = "challenge_sent_msg",
        select_challenged_friends_title = "select_challenged_friends_title",
        select_challenged_friends_msg = "select_challenged_friends_msg",

        //Event Levels
        no_event_vehicle = "no_event_vehicle",
        finish_prev_event = "finish_prev_event",
        finish_prev_season = "finish_prev_season",
        event_locked_msg = "event_locked_msg",
        season_locked_msg = "season_locked_msg",

        //Info
        info_title = "INFO",

        //Choose Profile
        choose_profile = "CHOOSE PROFILE",

        //Login
        login_error_title = "login_error_title",
        login_error_msg = "login_error_msg",

        //Loading
        connecting_to_server = "connecting_to_server",
        sync_from_server = "sync_from_server",
        connecting_to_store = "Connecting to store",

        //Error
        error_title = "error_title",
        okay_title = "OKAY",
        unexpected_error_msg = "unexpected_error_msg",
        sorry_title = "sorry_title",

        //Friends
        cannot_invite_friends = "cannot_invite_friends",
        friend_already_exists_msg = "friend_already_exists_msg",
        friend_added_msg = "friend_added_msg",
        invalid_user_code_msg = "invalid_user_code_msg",

        //Inbox
        inbox_text = "inbox_text",

        //Challange Results
        never_time = "never_time",
        time_text = "Time",
        time_extended_text = "time_extended_text",
        extended_time_text = "extended_time_text",
        TIME = "TIME",

        //Earnings
        drift_text = "DRIFT",
        drift_text_upper = "DRIFT",

        overtake_text = "OVERTAKE",
        distance_text = "DISTANCE",
        position_text = "POSITION",
        missions_text = "MISSONS",
        loading = "LOADING",
        loading_small = "Loading...",
        please_wait = "Please wait",
        error_login = "error_login",
        best_text = "BEST",

        //Challenge
        new_challenge_title = "new_challenge_title",
        new_challenge_msg = "new_challenge_msg",
        challenge_won_result_title = "challenge_won_result_title",
        challenge_lost_result_title = "challenge_lost_result_title",
        challenge_draw_title = "challenge_draw_title",
        challenge_result_opponent_left_game = "challenge_result_opponent_left_game",
        challenge_won_result_msg = "challenge_won_result_msg",
        challenge_lost_result_msg = "challenge_lost_result_msg",
        challenge_result_details = "challenge_result_details",
        challenge_draw_result_msg = "challenge_draw_result_msg",
        challenge_result_player_score = "challenge_result_player_score",
        challenge_result_your_score = "challenge_result_your_score",

        //Message Popup
        rate_us_title = "RATE US",
        rate_us_msg = "rate_us_msg",
        like_us_title = "LIKE US",
        like_us_msg = "like_us_msg",
        follow_twitter_title = "LIKE US",
        follow_twitter_msg = "FOLLOW",

        //Buttons
        twitter_follow_button = "Follow",
        download_challenges_button = "DOWNLOAD",
        like_fb_button = "LIKE US",
        rate_us_button = "RATE US",

        today_text = "TODAY",
        yesterday_text = "YESTERDAY",
        no_download_data = "no_download_datas",
        tap_to_select = "<Tap to select>",
        select_country = "<Country>",
        tap_to_type = "<Tap to type>",
        leaderboard_not_found = "leaderboard_not_found",

        //Friends
        check_your_connection = "check_your_connection",
        no_connection_title = "no_connection_title",
        no_connection_msg = "no_connection_msg",

        //Share Code
        share_mail_title = "share_mail_title",
        share_code_text = "share_code_text",
        server_busy_msg = "server_bussy_msg",
        sync_completed_msg = "sync_completed_msg",

        perfect_text = "PERFECT",
        outstanding_text = "OUTSTANDING",
        excellent_text = "EXCELLENT",

        round_will_start_msg = "round_will_start_msg",
        round_results_title = "round_results_title",
        round_text = "round_text",
        round_text_row = "ROUND BONUS",

        //Round Results
        bonus_obj_name = "bonus_obj_name",
        bonus_missed_obj_name = "bonus_missed_obj_name",
        bonus_stage_title = "bonus_stage_title",
        rounds_title = "rounds_title",
        bonus_results_title = "bonus_results_title",
        round_finished_bonus = "round_finished_bonus",
        best_pos_text = "best_pos_text",

        //Rewarded Advertisement
        preparing_rewarded_video = "preparing_rewarded_video";

    /// <summary>
    /// Maps each mission type to a description key, which GetMissionDescription reads. A type
    /// missing here makes that method return null. The field is public static and not readonly, so
    /// every caller shares this one instance and can change or replace it.
    /// </summary>
    public static Dictionary<MissionType, string> missionDescriptions = new Dictionary<MissionType, string>() { 
        { MissionType.Classic, "Arcade_Desc"},
        { MissionType.Distance, "Distance_Desc"},
        { MissionType.Drift, "Drift_Desc"},
        { MissionType.Overtake, "Overtake_Desc"},
        { MissionType.TimeTrial, "TimeTrial_Desc"}
    };

    /// <summary>
    /// Display titles per mission type: Classic is shown as "Arcade" and TimeTrial as "Time Trial".
    /// Like missionDescriptions, it is a shared, writable static instance.
    /// </summary>
    public static Dictionary<MissionType, string> missionTitles = new Dictionary<MissionType, string>() { 
        { MissionType.Classic, "Arcade"},
        { MissionType.Distance, "Distance"},
        { MissionType.Drift, "Drift"},
        { MissionType.Overtake, "Overtake"},
        { MissionType.TimeTrial, "Time Trial"}
    };

    /// <summary>
    /// Returns a two-element array. Index 0 is the description key from missionDescriptions, and
    /// index 1 is _score formatted by the Custom helper chosen for the mission type. For example, a
    /// Distance mission gets { "Distance_Desc", Custom.ToCurrency(_score) }. Classic and Overtake
    /// use the same ToString call with both flags false.
    /// </summary>
    public static string[] GetMissionDescription(MissionType _missionType, float _score)
    {
        // Types absent from missionDescriptions return null rather than an array, so callers must
        // check for null before indexing the result.
        if (!missionDescriptions.ContainsKey(_missionType))
            return null;

        string descriptionKey = missionDescriptions[_missionType];
        // Starts empty so that a type present in the dictionary but lacking a case below still
        // yields an array, with an empty second element. Every key currently in the dictionary has
        // a case.
        string second = string.Empty;
        switch (_missionType)
        { 
            case MissionType.Classic:
                second = Custom.ToString(_score, false, false);
            break;
            case MissionType.Distance:
                second = Custom.ToCurrency(_score);
            break;
            case MissionType.Drift:
                second = Custom.ToHit(_score);
            break;
            case MissionType.Overtake:
                second = Custom.ToString(_score, false, false);
            break;
            case MissionType.TimeTrial:
                second = Custom.Time2String(_score);
            break;
        }
        return new string[] { descriptionKey, second };
    }


    public const string game_over_title = "GAME OVER";
    public const string crash_text = "crash_text";

    /// <summary>
    /// Server error codes the client knows about, kept as a list. emptyWWWError and
    /// wrongBundleError are declared further down but work here because const values are fixed at
    /// compile time. If they became static readonly fields, this initializer would run first in
    /// textual order and see null. The entries here and the case labels in GetServerErrorMsg are
    /// kept separately and are not the same set. A code in one is not guaranteed to appear in the
    /// other.
    /// </summary>
    public static List<string> serverErrors = new List<string>
        {
            emptyWWWError,
            "KAYNAK_TANIMLANAMADI" ,
            "GIRIS_YAPILAN_KAYNAK_BULUNAMADI" ,
            "KULLANICI_BULUNAMADI",
            "FARKLI_KULLANICI" ,
            "TOKEN_HATALI",
            "JSON_COZULEMEDI" ,
            "PROGRESS_BULUNAMADI" ,
            "ARKADAS_BULUNAMADI" ,
            wrongBundleError ,
            "SATIS_ONAYLANMADI" ,
            "ESKI_SATIS",
            "IMZA_UYGUN_DEGIL" ,
            "MEYDAN_OKUMA_ZATEN_VAR" ,
            "MEYDAN_OKUYAN_BULUNAMADI" ,
            "MEYDAN_OKUNAN_BULUNAMADI" ,
            "MEYDAN_OKUMA_BULUNAMADI" ,
            "MEYDAN_OKUMA_DATA_BULUNAMADI" ,
            "MEYDAN_OKUMA_KAYDEDILEMEDI" ,
            "MEYDAN_OKUMA_ZATEN_VAR" ,
            "MEYDAN_OKUNACAK_KIMSE_YOK" ,
            "REPLAY_DATA_YOK" ,
            "YENI_MEYDAN_OKUMA_YOK" ,
            "ARKADAS_KODU_HATALI" ,
            "ARKADAS_ZATEN_EKLI" ,
            "KENDINI_EKLEYEMEZSIN" ,
            "SQL_HATASI" ,
            "MEYDAN_OKUMA_SONUCU_ZATEN_VAR"
        };

    /// <summary>
    /// These two must stay const, because GetServerErrorMsg uses them as case labels and C# only
    /// allows constants there. serverErrors also depends on them being compile-time values.
    /// </summary>
    public const string wrongBundleError = "BUNDLE_HATALI";
    public const string emptyWWWError = "EKSIK_BILGI";
    public const string wrongTokenError = "TOKEN_HATASI";

    /// <summary>
    /// Translates a server error code into a message key. Some codes get their own key, such as
    /// "user_not_found_msg" or the friend_already_exists_msg constant, and several purchase codes
    /// share "general_error_msg". The remaining listed codes return string.Empty, as do any unknown
    /// code and null, which falls through to default. So an empty result alone does not show
    /// whether the code was recognised. Matching is exact and case-sensitive, so a code with extra
    /// whitespace or different casing also lands in default.
    /// </summary>
    public static string GetServerErrorMsg(string server_msg)
    {
        switch (server_msg)
        {
            case emptyWWWError :
                return string.Empty;
            case "KAYNAK_TANIMLANAMADI" :
                return string.Empty;
            case "GIRIS_YAPILAN_KAYNAK_BULUNAMADI" :
                return string.Empty;
            case "KULLANICI_BULUNAMADI":
                return "user_not_found_msg";
            case "TOKEN_HATALI":
                return string.Empty;
            case "PROGRESS_BULUNAMADI" :
                return string.Empty;
            case "ARKADAS_BULUNAMADI" :
                return "friend_not_found_msg";
            case wrongBundleError :
                return string.Empty;
            case "SATIS_ONAYLANMADI" :
                return "general_error_msg";
            case "ESKI_SATIS" :
                return "general_error_msg";
            case "SATIS_BOS_DONDU" :
                return "general_error_msg";
            case "IMZA_UYGUN_DEGIL" :
                return "signature_not_match_error";
            case "MEYDAN_OKUMA_DATA_BULUNAMADI" :
                return string.Empty;
            case "MEYDAN_OKUMA_KAYDEDILEMEDI" :
                return "general_error_msg";
            case "MEYDAN_OKUMA_ZATEN_VAR" :
                return "challenge_already_exists_msg";
            case "MEYDAN_OKUNACAK_KIMSE_YOK" :
                return "challenge_user_not_found";
            case "REPLAY_DATA_YOK" :
                return string.Empty;
            case "YENI_MEYDAN_OKUMA_YOK" :
                return string.Empty;
            case "ARKADAS_KODU_HATALI" :
                return "friend_code_error_msg";
            case "ARKADAS_ZATEN_EKLI" :
                return friend_already_exists_msg;
            case "KENDINI_EKLEYEMEZSIN" :
                return string.Empty;
            case "SQL_HATASI" :
                return string.Empty;
            // Returns the same key as the MEYDAN_OKUMA_ZATEN_VAR case, so both codes show the same
            // message.
            case "MEYDAN_OKUMA_SONUCU_ZATEN_VAR" :
                return "challenge_already_exists_msg";
            default :
                return string.Empty;
        }
    }

    /// <summary>
    /// Picks the label for a message popup's action button, returning Strings constants, so editing
    /// those constants changes these labels too. FollowTwitter, GetChallenges and Rate return their
    /// button constants. LikeFB returns like_us_title, which holds the same "LIKE US" text as
    /// like_fb_button. Every other action, including any enum member added later, falls back to the
    /// literal "Confirm".
    /// </summary>
    public static string GetMsgActionButtonKey(MsgAction _action)
    {
        switch (_action)
        {
            case MsgAction.FollowTwitter:
                return Strings.twitter_follow_button;
            case MsgAction.GetChallenges:
                return Strings.download_challenges_button;
            case MsgAction.LikeFB:
                return Strings.like_us_title;
            case MsgAction.Rate:
                return Strings.rate_us_button;
            default:
                return "Confirm";
        }
    }

    /// <summary>
    /// Three fixed choices in this order. Any code that stores an index into this array depends on
    /// the order staying the same.
    /// </summary>
    public static string[] genderList = { "Female", "Male", "Other" };

    /// <summary>
    /// Country names offered for selection, in written order, which is not strictly alphabetical:
    /// Ghana precedes Georgia, Latvia precedes Laos, and South America follows United States. Code
    /// must not rely on sorted order, for example for a binary search. A name from countryCodes
    /// only matches an entry here when the spelling is identical.
    /// </summary>
    public static List<string> countryList = new List<string>
        {
            "Afghanistan" ,
            "Albania" ,
            "Algeria" ,
            "Angola" ,
            "Armenia" ,
            "Australia" ,
            "Austria" ,
            "Azerbaijan" ,
            "Bahrain" ,
            "Bangladesh" ,
            "Barbados" ,
            "Belarus" ,
            "Belgium" ,
            "Belize" ,
            "Bolivia" ,
            "Bosnia and Herzegovina" ,
            "Brazil" ,
            "Bulgaria" ,
            "Canada" ,
            "Chile" ,
            "China" ,
            "Colombia" ,
            "Croatia" ,
            "Cuba" ,
            "Cyprus" ,
            "Czech Republic" ,
            "Denmark" ,
            "Egypt" ,
            "Estonia" ,
            "Ethiopia" ,
            "Fiji" ,
            "Finland" ,
            "France" ,
            "Ghana" ,
            "Georgia" ,
            "Germany" ,
            "Greece" ,
            "Guatemala" ,
            "Guinea" ,
            "Haiti" ,
            "Hong Kong" ,
            "Hungary" ,
            "Iceland" ,
            "India" ,
            "Indonesia" ,
            "Iran" ,
            "Iraq" ,
            "Ireland" ,
            "Israel" ,
            "Italy" ,
            "Japan" ,
            "Jordan" ,
            "Kazakhstan" ,
            "Kenya" ,
            "Kosovo" ,
            "Kuwait" ,
            "Kyrgyzstan" ,
            "Latvia" ,
            "Laos" ,
            "Lebanon" ,
            "Libya" ,
            "Liechtenstein" ,
            "Lithuania" ,
            "Luxembourg" ,
            "Macedonia" ,
            "Madagascar" ,
            "Malaysia" ,
            "Maldives" ,
            "Mali" ,
            "Malta" ,
            "Mexico" ,
            "Moldova" ,
            "Monaco" ,
            "Mongolia" ,
            "Montenegro" ,
            "Morocco" ,
            "Myanmar" ,
            "Nepal" ,
            "Netherlands" ,
            "New Zealand" ,
            "Niger" ,
            "Nigeria" ,
            "Norway" ,
            "Oman" ,
            "Pakistan" ,
            "Palestina" ,
            "Panama" ,
            "Papua New Guinea" ,
            "Paraguay" ,
            "Peru" ,
            "Philippines" ,
            "Poland" ,
            "Portugal" ,
            "Qatar" ,
            "Romania" ,
            "Russia" ,
            "Saudi Arabia" ,
            "Senegal" ,
            "Serbia" ,
            "Singapore" ,
            "Slovakia" ,
            "Slovenia" ,
            "South Africa" ,
            "South Korea" ,
            "Spain" ,
            "Sudan" ,
            "Sweden" ,
            "Switzerland" ,
            "Syria" ,
            "Taiwan" ,
            "Thailand" ,
            "Turkey" ,
            "Turkmenistan" ,
            "Ukraine" ,
            "United Arab Emirates" ,
            "United Kingdom" ,
            "United States" ,
            "South America" ,
            "Uganda" ,
            "Uruguay" ,
            "Uzbekistan" ,
            "Vatican" ,
            "Venezuela" ,
            "Vietnam" ,
            "Yemen" ,
            "Zimbabwe"
        };

    /// <summary>
    /// Maps a language_REGION locale code to a country name, and several locales share one country,
    /// such as the many Indian ones. Values are not always entries of countryList: Cambodia and
    /// Congo do not appear there, and en_PI maps to string.Empty. Code that looks the result up in
    /// countryList therefore has to handle a miss. Keys compare case-sensitively, so "en_us" will
    /// not find "en_US". Keys must also stay unique, because a duplicate in this initializer throws
    /// ArgumentException when the class is initialized.
    /// </summary>
    public static Dictionary<string, string> countryCodes = new Dictionary<string, string>()
    {
        { "af_ZA", "South Africa"},
        { "ak_GH", "Ghana"},
        { "am_ET", "Ethiopia"},
        { "ar_AR", "United Arab Emirates"},
        { "as_IN", "India"},
        { "ay_BO", "South America"},
        { "az_AZ", "Azerbaijan"},
        { "be_BY", "Belarus"},
        { "bg_BG", "Bulgaria"},
        { "bn_IN", "India"},
        { "br_FR", "France"},
        { "bs_BA", "Bosnia and Herzegovina"},
        { "ca_ES", "Spain"},
        { "cb_IQ", "Iraq"},
        { "co_FR", "France"},
        { "cs_CZ", "Czech Republic"},
        { "cx_PH", "Philippines"},
        { "cy_GB", "United Kingdom"},
        { "da_DK", "Denmark"},
        { "de_DE", "Germany"},
        { "el_GR", "Greece"},
        { "en_GB", "United Kingdom"},
        { "en_IN", "India"},
        { "en_PI", string.Empty},
        { "en_US", "United States"},
        { "es_CL", "Chile"},
        { "es_CO", "Colombia"},
        { "es_LA", "Laos"},
        { "es_MX", "Mexico"},
        { "es_VE", "Venezuela"},
        { "et_EE", "Estonia"},
        { "eu_ES", "Spain"},
        { "fa_IR", "Iran"},
        { "fb_LT", "Lithuania"},
        { "ff_NG", "Nigeria"},
        { "fi_FI", "Finland"},
        { "fr_CA", "Canada"},
        { "fr_FR", "France"},
        { "fy_NL", "Netherlands"},
        { "ga_IE", "Ireland"},
        { "gl_ES", "Spain"},
        { "gn_PY", "Paraguay"},
        { "gu_IN", "India"},
        { "gx_GR", "Greece"},
        { "ha_NG", "Nigeria"},
        { "he_IL", "Israel"},
        { "hi_IN", "India"},
        { "hr_HR", "Croatia"},
        { "ht_HT", "Haiti"},
        { "hu_HU", "Hungary"},
        { "hy_AM", "Armenia"},
        { "id_ID", "Indonesia"},
        { "ig_NG", "Nigeria"},
        { "is_IS", "Iceland"},
        { "it_IT", "Italy"},
        { "ja_JP", "Japan"},
        { "ja_KS", "Japan"},
        { "jv_ID", "Indonesia"},
        { "ka_GE", "Georgia"},
        { "kk_KZ", "Kazakhstan"},
        { "km_KH", "Cambodia"},
        { "kn_IN", "India"},
        { "ko_KR", "South Korea"},
        { "ku_TR", "Turkey"},
        { "ky_KG", "Kyrgyzstan"},
        { "la_VA", "Vatican"},
        { "lg_UG", "Uganda"},
        { "li_NL", "Netherlands"},
        { "ln_CD", "Congo"},
        { "lo_LA", "Laos"},
        { "lt_LT", "Lithuania"},
        { "lv_LV", "Latvia"},
        { "mg_MG", "Madagascar"},
        { "mi_NZ", "New Zealand"},
        { "mk_MK", "Macedonia"},
        { "ml_IN", "India"},
        { "mn_MN", "Mongolia"},
        { "mr_IN", "India"},
        { "ms_MY", "Malaysia"},
        { "mt_MT", "Malta"},
        { "my_MM", "Myanmar"},
        { "nb_NO", "Norway"},
        { "nd_ZW", "Zimbabwe"},
        { "ne_NP", "Nepal"},
        { "nl_BE", "Belgium"},
        { "nl_NL", "Netherlands"},
        { "or_IN", "India"},
        { "pa_IN", "India"},
        { "pl_PL", "Poland"},
        { "ps_AF", "Afghanistan"},
        { "pt_BR", "Brazil"},
        { "pt_PT", "Portugal"},
        { "qc_GT", "Guatemala"},
        { "qu_PE", "Peru"},
        { "rm_CH", "Switzerland"},
        { "ro_RO", "Romania"},
        { "ru_RU", "Russia"},
        { "sc_IT", "Italy"},
        { "se_NO", "Norway"},
        { "sk_SK", "Slovakia"},
        { "sl_SI", "Slovenia"},
        { "sq_AL", "Albania"},
        { "sr_RS", "Serbia"},
        { "sv_SE", "Sweden"},
        { "sw_KE", "Kenya"},
        { "sy_SY", "Syria"},
        { "sz_PL", "Poland"},
        { "ta_IN", "India"},
        { "te_IN", "India"},
        { "tk_TM", "Turkmenistan"},
        { "tl_PH", "Philippines"},
        { "tr_TR", "Turkey"},
        { "tt_RU", "Russia"},
        { "tz_MA", "Morocco"},
        { "uk_UA", "Ukraine"},
        { "ur_PK", "Pakistan"},
        { "uz_UZ", "Uzbekistan"},
        { "vi_VN", "Vietnam"},
        { "wo_SN", "Senegal"},
        { "xh_ZA", "South Africa"},
        { "yi_DE", "Germany"},
        { "yo_NG", "Nigeria"},
        { "zh_CN", "China"},
        { "zh_HK", "Hong Kong"},
        { "zh_TW", "Taiwan"},
        { "zu_ZA", "South Africa"},
        { "zz_TR", "Turkey"}
    };
}
