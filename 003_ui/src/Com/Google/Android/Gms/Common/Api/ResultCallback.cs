/*
 * A callback receiving a result type that must expose a Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Result_Google
	{
		void onResult(R arg_Result_1);
	}
	public interface Result_Google
	{
		Status getStatus();
	}
}
