/*
 * Keeps the characters the player owns as entries with an integer SID, a busy flag and an instance
 * SID, in a flat list searched linearly. The constructor seeds two SIDs. saveData hands the list
 * to UserController's userData under jsonName. LoadCharactersFromSave reads those entries back,
 * then stamps room membership from InstanceManager. SetBusy, ResetBusy and getSidsFromInstance
 * change and query the busy and instance state as characters join or leave instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpenCharacters {
         public class OpenCharacter{
                public int _SID;
                public bool _busy;
                /// <summary>
                /// Zero means no instance; constructors without an instance argument and ResetBusy
                /// both set it.
                /// </summary>
                public int _instanceSID;
                public OpenCharacter(int SID){
                       _SID = SID;
                     _busy =false;
                     _instanceSID= 0;
                }
                  public OpenCharacter(int SID, bool busy){
                       _SID = SID;
                     _busy =busy;
                     _instanceSID= 0;
                }
                public OpenCharacter(int SID, bool busy, int instanceSID){
                _SID = SID;
                _busy = busy;
                _instanceSID = instanceSID;
                }

        }
    #region Variables

    public static string jsonName = "buyedCharacters";
    List<OpenCharacter> openCharacters;
    #endregion
    #region Constructors

    /// <summary>
    /// Seeding SIDs 15 and 3 here lets a later LoadCharactersFromSave find them with CheckKey and
    /// update them instead of appending second entries.
    /// </summary>
    public OpenCharacters(){
        openCharacters = new List<OpenCharacter>();
       AddOpenCharacter(15);
        AddOpenCharacter(3);
    }
    /// <summary>
    /// No duplicate check: a repeated SID appends another entry, and CheckKey and getCharacter only
    /// ever see the first.
    /// </summary>
    public void AddOpenCharacter(int sid){
       EnableDisable(sid, false);
       openCharacters.Add(new OpenCharacter(sid, false));
    }
     public void AddOpenCharacter(int sid, int instanceSID){
       EnableDisable(sid, false);
       openCharacters.Add(new OpenCharacter(sid, false, instanceSID));
    }
     public void AddOpenCharacter(int sid, bool busy){
        EnableDisable(sid, busy);
       openCharacters.Add(new OpenCharacter(sid, busy));
    }
     public void AddOpenCharacter(int sid, bool busy, int instanceSID){
        EnableDisable(sid, busy);
       openCharacters.Add(new OpenCharacter(sid, busy, instanceSID));
    }
    /// <summary>
    /// The entry fields _SID, _busy and _instanceSID are the keys LoadCharactersFromSave reads
    /// back.
    /// </summary>
    public void saveData(){
        UserController.instance.userData.Add(jsonName, openCharacters);
    }
    #endregion
    #region Functions
    public bool CheckKey(int sid){
        foreach(var oc  in openCharacters){
            if(oc._SID == sid){
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first entry with this SID, or null when none matches.
    /// </summary>
    OpenCharacter getCharacter(int sid){
         foreach(var oc  in openCharacters){
            if(oc._SID == sid){
                return oc;
            }
        }
        return null;
    }
    /// <summary>
    /// An SID not in the list counts as busy.
    /// </summary>
    public bool CheckBusy(int sid){
        if(CheckKey(sid)){
            return getCharacter(sid)._busy;
        }
        return true;
    }
    public void EnableDisable(int key, bool busy){
            if(UserController.instance.heros.ContainsKey(key)){
            }
    }
    /// <summary>
    /// Does nothing for an unknown SID; this form leaves _instanceSID untouched.
    /// </summary>
    public void SetBusy(int key, bool busy){
       if(CheckKey(key)){
           EnableDisable(key, busy);
           getCharacter(key)._busy = busy;
       }
    }

     public void SetBusy(int key, bool busy, int instanceSID){
         if(CheckKey(key)){
           EnableDisable(key, busy);
           getCharacter(key)._busy = busy;
           getCharacter(key)._instanceSID = instanceSID;
       }
    }

    /// <summary>
    /// Frees every character of the room whose InstanceManager key equals instanceSid. Every SID in
    /// that room must be open, since getCharacter returns null otherwise.
    /// </summary>
    public void ResetBusy(int instanceSid){
     foreach(var instanceSidToInstance in InstanceManager.instance.instanceData.Keys){
         if(instanceSidToInstance == instanceSid){
             var room = InstanceManager.instance.instanceData[instanceSidToInstance];
             foreach(var personageInstance in room.personagesSids){
                 getCharacter(personageInstance)._instanceSID = 0;
                 SetBusy(personageInstance, false);
             }
         }
     }
    }
    /// <summary>
    /// Logs one entry per character, e.g. "sid:15;busy:False;sidInstance:0 ".
    /// </summary>
    public void  showHeroes(){
        string heroesString = string.Empty;
        foreach(var hero in openCharacters){
         heroesString += "sid:"+ hero._SID;
         heroesString += ";busy:"+ hero._busy;
                  heroesString += ";sidInstance:"+ hero._instanceSID +" ";
                  
        }
        Debug.LogError("HEROES:"+ heroesString);
    }

    public void LoadCharactersFromRooms(){
       foreach(var instanceSidToInstance in InstanceManager.instance.instanceData.Keys){
              var room = InstanceManager.instance.instanceData[instanceSidToInstance];
                       foreach(var personageInstance in room.personagesSids){
                                   getCharacter(personageInstance)._instanceSID = room.roomSid;
                       }
       }
    }
    public void LoadCharactersFromSave(){
       if(UserController.instance.userJsonFile != null){
              var sp = UserController.instance.userJsonFile;
              
             if(sp.Keys.Contains(jsonName) ){
             var ss =  UserController.instance.userJsonFile[jsonName];
                for(var i=0;i<ss.Count;i++){
                    var current = ss[i];
                    // Each field is turned to text and parsed, so a value that isn't a valid int
                    // or bool makes Parse throw.
                    int currentSID =  int.Parse(current["_SID"].ToString());
                    bool currentBusy = bool.Parse(current["_busy"].ToString());
                    int currentInstanceSID= int.Parse(current["_instanceSID"].ToString());
                    if(!CheckKey(currentSID)){
                        AddOpenCharacter(currentSID, currentBusy, currentInstanceSID);
                    }else{
                        // A known SID changes only when its saved busy flag differs: seeded SID 15
                        // saved busy in instance 7 becomes busy in 7, but saved free in instance 7
                        // keeps instance 0.
                        if(currentBusy != getCharacter(currentSID)._busy){
                            SetBusy(currentSID, currentBusy, currentInstanceSID);
                        }
                    }

                }
             }
       }
       // Runs even without a save file, so room membership overrides any _instanceSID read from
       // the save.
       LoadCharactersFromRooms();
       
    }

    /// <summary>
    /// The argument is compared with _instanceSID; only busy characters count, and an empty list
    /// comes back when none match.
    /// </summary>
    public List<int> getSidsFromInstance(int sid){
        List<int> sidsFromInstance = new List<int>();
        foreach(var openCharacter in openCharacters){
            if(openCharacter._instanceSID == sid && openCharacter._busy){
                sidsFromInstance.Add(openCharacter._SID);
            }
        }
        return sidsFromInstance;
    }
    #endregion
}
