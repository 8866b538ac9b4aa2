/*
 * Runs a load in up to three phases on this component: a begin coroutine, an asynchronous scene
 * load, then an end coroutine. Each phase waits for the previous one to finish and is skipped when
 * its argument is null or empty. The state field records the current phase.
 */
using UnityEngine;
using System.Collections;

namespace com.brabenor.tool{
    public class Loading : MonoBehaviour {
        public delegate IEnumerator OnLoadFun();
        enum State {
            Begin,
            Begin_Over,
            Loading_Scene,
            Loading_Scene_Over,
            End,
            End_Over
        }

        State state;
        AsyncOperation async;

        public IEnumerator LoadCoroutine(string level, OnLoadFun begin, OnLoadFun end) {
            if (begin != null) {
                state = State.Begin;
                yield return StartCoroutine(begin());
                state = State.Begin_Over;
            }
            if (!string.IsNullOrEmpty(level)) {
                state = State.Loading_Scene;
                // async is held only during this phase so LoadingProgress can report it. It is
                // cleared right after, so progress reads -1 before and after the scene load.
                async = Application.LoadLevelAsync(level);
                yield return async;
                state = State.Loading_Scene_Over;
            }
            async = null;
            if (end != null) {
                state = State.End;
                yield return StartCoroutine(end());
                state = State.End_Over;
            }
        }

        public void Load(string level, OnLoadFun begin, OnLoadFun end) {
            StartCoroutine(LoadCoroutine(level, begin, end));
        }

        public YieldInstruction AddToLoading(IEnumerator em) {
            return StartCoroutine(em);
        }

        public float LoadingProgress() {
            if (async != null) {
                return async.progress;
            }
            return -1f;
        }
    }
}
