/*
 * Base game system with empty virtual hooks that MasterSystem calls on actor add, actor removal
 * and teardown.
 */
using UnityEngine;

namespace ZenroTia{
    public class ASystem
    {
        public virtual void OnAddActor(Actor actor){
            
        }

        public virtual void OnRemoveActor(Actor actor){

        }

        public virtual void Destructor(){

        }
    }
}
