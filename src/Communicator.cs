/*
 * Minimal event channels in five arities. Each holds a list of delegates that listeners join and
 * leave by reference, and Invoke calls them with the given arguments. GameEvent builds all its
 * named events from these classes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZenroTia{
    public class Communicator{
        /// <summary>
        /// Each distinct delegate is held at most once. Delegates compare equal when they wrap the
        /// same method on the same target, so re-adding a method group is ignored.
        /// </summary>
        private List<Action> actionList = new List<Action>();

        public void AddListener(Action action){
            if(actionList.Contains(action))
                return;
            actionList.Add(action);
        }

        public void Invoke(){
            var count = actionList.Count;
            // The loop walks backwards from the count taken at the start. The most recently added
            // listener runs first, a listener added during the call waits until the next Invoke,
            // and a listener that removes itself does not shift the ones still to run.
            for (int i = count-1; 0 <= i; i--)
            {
                actionList[i]();
            }
        }

        /// <summary>
        /// Removing a delegate that was never added does nothing.
        /// </summary>
        public void RemoveListener(Action action){
            if(actionList.Contains(action))
                actionList.Remove(action);
        }

        /// <summary>
        /// Drops every listener; Invoke on an empty list then does nothing.
        /// </summary>
        public void Clear(){
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i] = null;
            }
            actionList.Clear();
        }
    }

    /// <summary>
    /// Same contract as the parameterless version, passing one argument to each listener in reverse
    /// registration order.
    /// </summary>
    public class Communicator<T>{
        private List<Action<T>> actionList = new List<Action<T>>();

        public void AddListener(Action<T> action){
            if(actionList.Contains(action))
                return;
            actionList.Add(action);
        }

        public void Invoke(T parameter1){
            var count = actionList.Count;
            for (int i = count-1; 0 <= i; i--)
            {
                actionList[i](parameter1);
            }
        }

        public void RemoveListener(Action<T> action){
            if(actionList.Contains(action))
                actionList.Remove(action);
        }

        public void Clear(){
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i] = null;
            }
            actionList.Clear();
        }
    }

    /// <summary>
    /// Two-argument variant, also invoked newest listener first.
    /// </summary>
    public class Communicator<T,T2>{
        private List<Action<T,T2>> actionList = new List<Action<T,T2>>();

        public void AddListener(Action<T,T2> action){
            if(actionList.Contains(action))
                return;
            actionList.Add(action);
        }

        public void Invoke(T parameter1, T2 parameter2){
            var count = actionList.Count;
            for (int i = count-1; 0 <= i; i--)
            {
                actionList[i](parameter1, parameter2);
            }
        }

        public void RemoveListener(Action<T,T2> action){
            if(actionList.Contains(action))
                actionList.Remove(action);
        }

        public void Clear(){
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i] = null;
            }
            actionList.Clear();
        }
    }

    public class Communicator<T,T2,T3>{
        private List<Action<T,T2,T3>> actionList = new List<Action<T,T2,T3>>();

        public void AddListener(Action<T,T2,T3> action){
            if(actionList.Contains(action))
                return;
            actionList.Add(action);
        }

        public void Invoke(T parameter1, T2 parameter2, T3 parameter3){
            // Unlike the other arities, this one uses foreach, so listeners run in registration
            // order. Adding or removing a listener inside the call makes the List enumerator throw
            // InvalidOperationException.
            foreach (var action in actionList)
            {
                action(parameter1, parameter2, parameter3);
            }
        }

        public void RemoveListener(Action<T,T2,T3> action){
            if(actionList.Contains(action))
                actionList.Remove(action);
        }

        public void Clear(){
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i] = null;
            }
            actionList.Clear();
        }
    }

    /// <summary>
    /// Four-argument variant, invoked newest listener first like the others.
    /// </summary>
    public class Communicator<T, T2,T3,T4>{
        private List<Action<T,T2,T3,T4>> actionList = new List<Action<T,T2,T3,T4>>();

        public void AddListener(Action<T,T2,T3,T4> action){
            if(actionList.Contains(action))
                return;
            actionList.Add(action);
        }

        public void Invoke(T parameter1, T2 parameter2, T3 parameter3, T4 parameter4){
            var count = actionList.Count;
            for (int i = count-1; 0 <= i; i--)
            {
                actionList[i](parameter1, parameter2, parameter3, parameter4);
            }
        }

        public void RemoveListener(Action<T,T2,T3,T4> action){
            if(actionList.Contains(action))
                actionList.Remove(action);
        }

        public void Clear(){
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i] = null;
            }
            actionList.Clear();
        }
    }
}
