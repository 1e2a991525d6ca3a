/*
 * Shared enums for the TorriVik namespace, each a plain list of values with no behavior; models
 * and structs elsewhere store them as fields, as GroupCardData does with CardsCombination.
 */
using System;
using UnityEngine;

namespace TorriVik
{
    public enum ShiftDirectionEnum { LEFT, RIGHT, NONE }
    public enum GrpInfoOptionEnum { SHOW_INFO_OPTION, SHOW_ADD_HERE, HIDE_ALL }
    public enum GrpInfoShowEnum { SHOW_INFO_ONLY, SHOW_INFO_N_MOVE_OPTION, SHOW_ADD_HERE_ONLY, SHOW_ADD_HERE_N_INFO, SHOW_ALL, HIDE_ALL }
    public enum GrpMoveOptionEnum { SHOW_BOTH, SHOW_RIGHT, SHOW_LEFT, HIDE_ALL }
    public enum CardsCombination { NONE, FIRST_LIFE, PURE_SEQUENCE, SEQUENCE, SET, FIRST_LIFE_REQUIRED, SECOND_LIFE_REQUIRED, JOKER_ONLY, INVALID };
    /// <summary>
    /// LogOutput and LogLevel are backed by a byte rather than an int, so each holds only 0 to 255.
    /// </summary>
    public enum LogOutput : byte { Unity, Console, FileOnly }
    public enum LogLevel : byte { None, Normal, Verbose }
    public enum ImagePickerType {CHOICE, CAMERA, GALLERY}
    /// <summary>
    /// Codes skip 3, so casting an int code of 3 gives a value with no name.
    /// </summary>
    public enum ImagePickerErrorCode { ERROR_PERMISSION_FAILED = 1, ERROR_FILE_NOT_READABLE = 2, ERROR_INTERNAL_ERROR = 4, ERROR_FILE_CANT_CREATE = 5 }
    public enum ProfilePicType { None = 0, Index = 1, Url = 2, Facebook = 3, FBIndex = 4, Colorcode = 5 }
    public enum LeaderboardType { MonthlyChipWon, MonthlyTrophy, MonthlyHighPot }
    public enum UpdateMode { PLAY_STORE, THIRD_PARTY }
    public enum UpdateType { FLEXIBLE, IMMEDIATE }
    public enum LoginType { None, MobileNo, EmailId, Facebook, DeviceId }
    public enum KYCProofType { PAN_CARD, AADHAAR_CARD, DRIVING_LICENSE, VOTER_ID }
    public enum KYCStatusState { NOT_UPLOADED, PENDING_FOR_APPROVAL, APPROVED, REUPLOAD };
    /// <summary>
    /// CLAIMED is -1, so UNCLAIMED_AVAILABLE is 0 and UNCLAIMED_UNAVAILABLE is 1; a default
    /// RewardsModel.State therefore reads as UNCLAIMED_AVAILABLE, not CLAIMED.
    /// </summary>
    public enum DailyRewardState { CLAIMED = -1, UNCLAIMED_AVAILABLE, UNCLAIMED_UNAVAILABLE }
    public enum OnOffOption { OFF, ON }
    public enum LocationStatusEnum { UNKNOWN, DISABLED_BY_USER, USER_NOT_AUTHORIZED, FAILED, FETCHED }
    public enum PFFriendIdType { PlayFabId, Username, Email, DisplayName }
    /// <summary>
    /// The first member is set to 0 and the rest follow as 1 and 2.
    /// </summary>
    public enum NetworkCallType { GET_METHOD = 0, POST_METHOD_USING_JSONDATA, POST_METHOD_USING_FORMDATA }
}
