/*
 * Loads and releases map background textures kept under LevelScene/Backgroud in streaming assets,
 * one MapBackground per map index. The coroutines loadBgByIndex and startLoadNearByBg get the
 * background from the LevelGame's map and build its file path. They start a load only when neither
 * the MapBackground nor the texture manager already holds that texture. _flagLoadding is the state
 * they share: it is set to true before a load starts and back to false in loadTextureCallback.
 * While it is true, repeated load requests for that index are skipped and unloadBgByIndex leaves
 * the index alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LevelBackgroudLoader : MonoBehaviour {

    /// <summary>
    /// Maps an index to true while its load is in flight; a missing key counts the same as false.
    /// </summary>
    Dictionary<int, bool> _flagLoadding = new Dictionary<int, bool>();

    /// <summary>
    /// Carries the target background and its index through the texture manager's callback, so the
    /// result reaches the right object and clears the right flag.
    /// </summary>
    class LoadInfo
    {
        public MapBackground mbg;
        public int index;
    }
    /// <summary>
    /// The as cast gives null for any other object type; in that case no texture is set and the
    /// flag is left as it was.
    /// </summary>
    void loadTextureCallback(Texture2D image, object obj )
    {
        LoadInfo info = obj as LoadInfo;
        if ( info !=  null )
        {
            info.mbg.setTexture(image);
            _flagLoadding[info.index] = false;
        }
    }
    /// <summary>
    /// Asks the texture manager for a cached copy first and calls LoadTexSync only when there is
    /// none; the lambda captures obj so loadTextureCallback can route the result.
    /// </summary>
    void loadBackgroudByIndex(string path,SolneDex.TextureManagerService tm,object obj)
    {
        Texture2D bgTexture = tm.GetTexture(path);
        if (bgTexture == null)
        {
            tm.LoadTexSync(path, tex=> this.loadTextureCallback(tex,obj));
        }
    }

    /// <summary>
    /// Releases the texture at the background's path and clears the MapBackground's texture, but
    /// only when no load for that index is pending; otherwise the call changes nothing.
    /// </summary>
    public void unloadBgByIndex(int index, SolneDex.Bubble.LevelGame levelGame)
    {
        SolneDex.TextureManagerService tm = levelGame.globalTextureManager;
        MapBackground mapobj = levelGame.pipiMap.getMapBackground(index);

        if (mapobj == null)
        {
            Debug.LogError("star unload nearby bg fail ,map index " + index + "obj is null");
            return;
        }
        string path = getBackgrondTextPath(mapobj.fileName);
        Texture2D bgTexture = tm.GetTexture(path);
        if (!_flagLoadding.ContainsKey(index) || !_flagLoadding[index])
        {
            tm.ReleaseTexture(path);
            if (mapobj.haveTexture())
            {
                mapobj.setTexture(null);
            }
         
        }
      

    }
    /// <summary>
    /// Joins streamingAssetsPath, LevelScene, Backgroud and the file name with Path.Combine, which
    /// uses the platform's separator.
    /// </summary>
    private string getBackgrondTextPath(string fileName)
    {
        string dir = Path.Combine(Application.streamingAssetsPath, "LevelScene");
        dir = Path.Combine(dir, "Backgroud");
        dir = Path.Combine(dir, fileName);

        return dir;
    }

    /// <summary>
    /// Waits one frame, then handles this single index; a missing background or an empty file name
    /// is logged and ends the coroutine.
    /// </summary>
    public IEnumerator loadBgByIndex(int index, SolneDex.Bubble.LevelGame levelGame)
    {
        yield return null;
        SolneDex.TextureManagerService tcm = levelGame.globalTextureManager;
        MapBackground mapobj = levelGame.pipiMap.getMapBackground(index);

        if (mapobj == null || mapobj.fileName.Length == 0)
        {
            Debug.LogError("star load nearby bg fail ,map index " + index + "obj is null");
            yield break;
        }
        string path = getBackgrondTextPath(mapobj.fileName);
        Texture2D bgTexture = tcm.GetTexture(path);
        // A load starts only if the object and the texture cache both lack the texture and no load
        // for this index is already running.
        if (!mapobj.haveTexture() && bgTexture == null)
        {
            if (!_flagLoadding.ContainsKey(index) || !_flagLoadding[index])
            {
                 _flagLoadding[index] = true;
                LoadInfo li = new LoadInfo();
                li.mbg = mapobj;
                li.index = index;
                loadBackgroudByIndex(path, tcm, li);
            }
        }
        yield break;
    }
    /// <summary>
    /// Does the same as loadBgByIndex for index, then repeats the check for index - 1 when it is
    /// above 0 and for index + 1 when it is at most levelMaps.Count. For example, index 5 with 10
    /// maps handles 5, then 4, then 6.
    /// </summary>
    public IEnumerator startLoadNearByBg(int index, SolneDex.Bubble.LevelGame levelGame)
    {
        yield return null;
        int maxCount = levelGame.pipiMap.levelMaps.Count;
        SolneDex.TextureManagerService tcm = levelGame.globalTextureManager;
        MapBackground mapobj = levelGame.pipiMap.getMapBackground(index);

        if (mapobj == null || mapobj.fileName.Length == 0)
        {
            Debug.LogError("star load nearby bg fail ,map index " + index + "obj is null");
            yield break;
        }
        string path = getBackgrondTextPath(mapobj.fileName);
        Texture2D bgTexture = tcm.GetTexture(path);
        if (!mapobj.haveTexture() && bgTexture == null)
        {
            if (!_flagLoadding.ContainsKey(index) || !_flagLoadding[index])
            {
                _flagLoadding[index] = true;
                LoadInfo li = new LoadInfo();
                li.mbg = mapobj;
                li.index = index;
                loadBackgroudByIndex(path, tcm,li);
            }
        }

        int beforIndex = index - 1;
        if (beforIndex > 0)
        {
            mapobj = levelGame.pipiMap.getMapBackground(beforIndex);
            if (mapobj == null || mapobj.fileName.Length == 0)
            {
                Debug.LogError("star load nearby bg fail ,map beforIndex " + beforIndex + "obj is null");
                // Ending the coroutine here also skips the index + 1 neighbour.
                yield break;
            }
            path = getBackgrondTextPath(mapobj.fileName);
            bgTexture = tcm.GetTexture(path);
            if (!mapobj.haveTexture() && bgTexture == null)
            {
                
                
                if (!_flagLoadding.ContainsKey(beforIndex) || !_flagLoadding[beforIndex])
                {
                    _flagLoadding[beforIndex] = true;
                    LoadInfo li = new LoadInfo();
                    li.mbg = mapobj;
                    li.index = beforIndex;
                    loadBackgroudByIndex(path, tcm, li);
                }
            }

        }

        int backIndex = index + 1;
        if (backIndex <= maxCount)
        {
            mapobj = levelGame.pipiMap.getMapBackground(backIndex);
            if (mapobj == null || mapobj.fileName.Length == 0)
            {
                Debug.LogError("star load nearby bg fail ,map backIndex " + backIndex + "obj is null");
                yield break;
            }
            path = getBackgrondTextPath(mapobj.fileName);
            bgTexture = tcm.GetTexture(path);
            if (!mapobj.haveTexture() && bgTexture == null)
            {
                
                if (!_flagLoadding.ContainsKey(backIndex) || !_flagLoadding[backIndex])
                {
                    _flagLoadding[backIndex] = true;
                    LoadInfo li = new LoadInfo();
                    li.mbg = mapobj;
                    li.index = backIndex;
                    loadBackgroudByIndex(path, tcm, li);
                }
            }

        }
            
    }
}
