/*
 * Runs scene transitions between the game, lobby and account scenes as coroutines. Each public or
 * internal method starts its coroutine on the MonoBehaviour registered as "main" in DataManager,
 * because a static class cannot run coroutines itself. Each coroutine raises Loading on the shared
 * event channel, waits briefly, sends Connecting false, ends the old scene object and starts the
 * new one. Transitions into the lobby, and into the game for the Avatar view, also load a Unity
 * level asynchronously. The game-to-lobby and both to-account coroutines finish by sending Loading
 * false.
 */
using com.telsaren.wolf;
using com.telsaren.wolf.lobby;
using com.brabenor.tool;
using System.Collections;
using UnityEngine;

public static class MainLoop
{
    public static void GameToLobby()
    {
        // StartCoroutine returns at once and the transition runs over the following frames, so the
        // lobby scene is not yet started when this method returns.
        DataManager.Get<MonoBehaviour>("main").StartCoroutine(IEGameToLobby());
    }

    private static IEnumerator IEGameToLobby()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { true });
        // At least 0.3 seconds of frames pass with Loading raised before the scene objects are
        // swapped.
        yield return new WaitForSeconds(0.3f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
        // The level load starts before EndScene and StartScene run, so the scene objects swap
        // while the level streams in; the yield on _async below waits for the load to complete.
        AsyncOperation _async = Application.LoadLevelAsync("lobby");
        DataManager.Get<WolfScene>("scene_wolf").EndScene();
        DataManager.Get<LobbyScene>("scene_lobby").StartScene();
        yield return _async;
        // A further 0.1 seconds passes after the level has loaded before Loading is cleared.
        yield return new WaitForSeconds(0.1f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { false });
    }

    private static IEnumerator IEGameToAccount()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { true });
        yield return new WaitForSeconds(0.3f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
        // No level is loaded on this path; the account scene object starts in whatever level is
        // current.
        DataManager.Get<WolfScene>("scene_wolf").EndScene();
        DataManager.Get<AccountScene>("scene_account").StartScene();
        yield return new WaitForSeconds(0.1f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { false });
    }

    private static IEnumerator IELobbyToAccount()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { true });
        yield return new WaitForSeconds(0.1f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
        // Both the wolf and lobby scene objects are ended before the account scene starts.
        DataManager.Get<WolfScene>("scene_wolf").EndScene();
        DataManager.Get<LobbyScene>("scene_lobby").EndScene();
        DataManager.Get<AccountScene>("scene_account").StartScene();
        yield return new WaitForSeconds(0.1f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { false });
    }

    internal static void GameToAccount()
    {
        DataManager.Get<MonoBehaviour>("main").StartCoroutine(IEGameToAccount());
    }

    internal static void LobbyToAccount()
    {
        DataManager.Get<MonoBehaviour>("main").StartCoroutine(IELobbyToAccount());
    }

    private static IEnumerator IELobbyToGame()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { true });
        yield return new WaitForSeconds(0.1f);
        MatchResult result = DataManager.Get<MatchResult>("match_result");
        // Only the Avatar view loads the "lrs01" level; other modes start the match in the current
        // level.
        if (result.mode.view == MatchMode.View.Avatar)
        {
            AsyncOperation _async = Application.LoadLevelAsync("lrs01");
            // Waiting here means the lobby ends and the wolf scene starts only after "lrs01" has
            // finished loading.
            yield return _async;
        }
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
        DataManager.Get<LobbyScene>("scene_lobby").EndScene();
        DataManager.Get<WolfScene>("scene_wolf").StartScene();
    }

    internal static void LobbyToGame()
    {
        DataManager.Get<MonoBehaviour>("main").StartCoroutine(IELobbyToGame());
    }

    private static IEnumerator IEAccountToLobby()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, new object[] { true });
        yield return new WaitForSeconds(0.1f);
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
        // The lobby level load runs while the account scene ends and the lobby scene starts; the
        // coroutine ends once the load completes.
        AsyncOperation _async = Application.LoadLevelAsync("lobby");
        DataManager.Get<AccountScene>("scene_account").EndScene();
        LobbyProcesser processer = DataManager.Get<LobbyProcesser>("processer");
        DataManager.Get<LobbyScene>("scene_lobby").StartScene();
        yield return _async;
    }

    internal static void AccountToLobby()
    {
        DataManager.Get<MonoBehaviour>("main").StartCoroutine(IEAccountToLobby());
    }
}
