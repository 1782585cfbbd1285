/*
 * Keeps two separate EventHandler instances, one for UI listeners and one for game-world (battle)
 * listeners. Listeners register on one side, but DispatchEvent always raises the event on both.
 */
using System;

namespace ZeroFramework
{
    public class EventManager : Singleton<EventManager>
    {

        EventHandler uiEvtHandler;
        EventHandler gwEvtHandler;//游戏战斗相关

        public EventManager()
        {
            uiEvtHandler = new EventHandler();
            gwEvtHandler = new EventHandler();
        }

        public void AddUIListener(EventName eventName ,Action<object[]> action) {
            uiEvtHandler.AddListener(eventName, action);
        }

        public void RemoveUIListener(EventName eventName,Action<object[]> action) {
            uiEvtHandler.RemoveListener(eventName, action);
        }

        /// <summary>
        /// Clears only the UI handler; game-world listeners stay registered.
        /// </summary>
        public void RemoveAllUiListener() {
            uiEvtHandler.RemoveAllListener();
        }

        public void AddGameWorldListener(EventName eventName, Action<object[]> action) {
            gwEvtHandler.AddListener(eventName, action);
        }

        public void RemoveGameWorldListener(EventName eventName, Action<object[]> action) {
            gwEvtHandler.RemoveListener(eventName, action);
        }

        /// <summary>
        /// UI listeners run first, then game-world listeners, each with the same payload array.
        /// </summary>
        public void DispatchEvent(EventName eventName,params object[] datas) {

            uiEvtHandler.Do(eventName, datas);
            gwEvtHandler.Do(eventName,datas);
        }
    }
}
