namespace facebook
{
	/// <summary>
	/// Error codes of the REST API replies (error_code), plus the client-side ones.
	/// </summary>
	public enum FacebookErrorCode
	{
		UNKNOWN = 1,
		API_Service = 2,
		API_Method = 3,
		API_TooManyCalls = 4,
		API_BadIP = 5,
		API_Param = 100,
		API_Key = 101,
		Session_Expired = 102,
		API_CallID = 103,
		API_Signature = 104,
		/// <summary>
		/// Neither a session nor an auth token: the user has to log in.
		/// </summary>
		Session_NeedsAuth = 10000
	}

	/// <summary>
	/// The fields of users.getInfo; each value indexes UserFieldList.g_allFields, so the order
	/// is that array's.
	/// </summary>
	public enum UserField
	{
		ABOUT_ME,
		AFFILIATIONS,
		BIRTHDAY,
		BOOKS,
		CLUBS,
		CURRENT_LOCATION,
		FIRST_NAME,
		GENDER,
		HOMETOWN_LOCATION,
		HS_INFO,
		INTERESTS,
		LAST_NAME,
		MEETING_FOR,
		MEETING_SEX,
		MOVIES,
		MUSIC,
		NAME,
		POLITICAL,
		PIC,
		QUOTE,
		PROFILE_UPDATE_TIME,
		RELATIONSHIP_STATUS,
		RELIGION,
		SCHOOL_INFO,
		SIGNIFICANT_OTHER_ID,
		STATUS,
		TIMEZONE,
		TV,
		WALL_COMM_COUNT,
		WORK_HISTORY
	}

	public enum GenderType
	{
		UNKNOWN,
		MALE,
		FEMALE
	}

	public enum AffiliationType
	{
		UNKNOWN,
		COLLEGE,
		HIGHSCHOOL,
		WORK,
		GEOGRAPHY
	}
}
