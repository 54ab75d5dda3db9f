/*
 * Checks that the models and handlers hold what the game's start-up answers gave them. The first
 * test compares the user model with the newuser.json fixture copied beside the test binaries. The
 * second feeds ResourceManager two bundle-list answers and counts the LOAD_BUNDLE messages that
 * reach a throwaway listener.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The models and op-code tables the handlers read, through the answers of the start.
	/// </summary>
	[Collection("game")]
	public class ModelTests
	{
		/// <summary>
		/// Counts the LOAD_BUNDLE messages it receives. MessageManager calls OnLoadBundle by name,
		/// which is why the method can stay private.
		/// </summary>
		private class Listener : MonoBehaviour
		{
			public int loadBundle;

			private void OnLoadBundle()
			{
				loadBundle++;
			}
		}

		public ModelTests(GameFixture game)
		{
		}

		[Fact]
		public void TheUserIsFilledFromTheServersAnswerAsResUserBaseReadsIt()
		{
			JsonNode newUser = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data", "newuser.json")));

			Assert.Equal((string)newUser["nick"], UserManager.USER.nick);
			// And the capsule house that the tutorial built.
			Assert.Equal(newUser["building"].AsArray().Count + 1, UserManager.USER.buildings.Count);
			Assert.Equal((int)newUser["tutorial"]["no"], UserManager.USER.tutorial.no);
		}

		[Fact]
		public void ABundleListAnswerReachesItsHandlerBySubKey()
		{
			Listener listener = new GameObject("listener").AddComponent<Listener>();
			MessageManager.AddObserver("LOAD_BUNDLE", "OnLoadBundle", listener.gameObject);
			// The rd field is itself a JSON string that holds the bundleList. The two answers
			// differ only in ak and sk, so which of them raises the message shows what the handler
			// matches on.
			WebResponseAPI api = JsonHelper.Deserialize<WebResponseAPI>("{\"ak\":1,\"op\":1,\"sk\":5,\"rd\":\"{\\\"bundleList\\\":{}}\"}");
			WebResponseAPI other = JsonHelper.Deserialize<WebResponseAPI>("{\"ak\":2,\"op\":1,\"sk\":6,\"rd\":\"{\\\"bundleList\\\":{}}\"}");

			ResourceManager.Instance.OnWebResponse(1, other);
			Assert.Equal(0, listener.loadBundle);
			ResourceManager.Instance.OnWebResponse(1, api);
			Assert.Equal(1, listener.loadBundle);

			// The observer is removed and the object destroyed so that later tests sharing the
			// game do not deliver messages to a dead listener.
			MessageManager.RemoveObserver(listener.gameObject);
			Object.Destroy(listener.gameObject);
		}
	}
}
