// Stand-in for Steamworks.NET's callback plumbing (namespace Steamworks): Callback<T>, CallResult<T> and the server
// list response. No Steam client runs here, so Steam sends no callbacks; what the stand-in itself answers
// (an empty server list; signed in, in tests, the user's stats) comes through SteamAPI.RunCallbacks, as Steam's answers would.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		/// <summary>The callbacks created: Steam's answers of type T go to each on SteamAPI.RunCallbacks.</summary>
		static readonly List<Callback<T>> created = new List<Callback<T>>();

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			var callback = new Callback<T>(func);
			created.Add(callback);
			return callback;
		}

		/// <summary>Queues an answer of Steam for the next SteamAPI.RunCallbacks.</summary>
		internal static void Post(T param)
		{
			PendingCallbacks.queue.Add(() => { foreach (Callback<T> callback in created.ToArray()) callback.func(param); });
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate func;
		SteamAPICall_t call = SteamAPICall_t.Invalid;

		CallResult(APIDispatchDelegate func) { this.func = func; }

		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

		/// <summary>Waits for the answer to a call; an invalid call (what every call answers here) never gets one.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			call = hAPICall;
		}
	}

	public class ISteamMatchmakingServerListResponse
	{
		public delegate void ServerResponded(HServerListRequest hRequest, int iServer);
		public delegate void ServerFailedToRespond(HServerListRequest hRequest, int iServer);
		public delegate void RefreshComplete(HServerListRequest hRequest, EMatchMakingServerResponse response);

		internal readonly ServerResponded onServerResponded;
		internal readonly ServerFailedToRespond onServerFailedToRespond;
		internal readonly RefreshComplete onRefreshComplete;

		public ISteamMatchmakingServerListResponse(ServerResponded onServerResponded, ServerFailedToRespond onServerFailedToRespond, RefreshComplete onRefreshComplete)
		{
			this.onServerResponded = onServerResponded;
			this.onServerFailedToRespond = onServerFailedToRespond;
			this.onRefreshComplete = onRefreshComplete;
		}
	}

	/// <summary>Answers the stand-in has queued for the next SteamAPI.RunCallbacks.</summary>
	internal static class PendingCallbacks
	{
		internal static readonly List<Action> queue = new List<Action>();

		internal static void Run()
		{
			Action[] due = queue.ToArray();
			queue.Clear();
			foreach (Action a in due) a();
		}
	}
}
