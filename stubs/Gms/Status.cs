// Stand-in for the Google Play services type Status (Com.Google.Android.Gms.Common.Api), the one type src/Com names and lacks.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
}
