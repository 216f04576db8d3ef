using System.Collections.Generic;

public class GuildMember {
	public	GuildMemberGrade	memberGrade;

	/// <summary>
	/// Each member gets its own FrontUserInfo, so frontInfo is never null on a new member.
	/// </summary>
	public	FrontUserInfo		frontInfo	= new FrontUserInfo();
}

// Guild information.
// These datas are not contain original informations. but it's for internal use.
public class UserGuild {
	public	int						guildIndex;
	public	int						guildGrade;
	public	string					guildName			= string.Empty;
	public	int						master;

	public	List<GuildMember>		memberList	= new List<GuildMember>();

	/// <summary>
	/// Clears the list in place, so holders of memberList see it empty.
	/// </summary>
	public	void reset () {
		guildIndex		= 0;
		guildName		= string.Empty;
		guildGrade		= 0;
		master			= 0;

		memberList.Clear ();
	}
}
