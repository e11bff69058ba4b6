/*
 * Shared static helpers: conversion between screen, canvas and world coordinates, hierarchy walks,
 * rounded vector rotation, child clearing, Unix timestamps, recursive directory copy, sprite
 * loading, a scene lookup that also reaches inactive objects, and a reflection copy of a base
 * object into a subclass, which XmlConfigReader uses. They keep no shared state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Diagnostics;
using UnityEngine.SceneManagement;

public static class CommonTools
{
    /// <summary>
    /// Assumes the canvas spans the whole screen: with a 1920-wide screen, a 960-wide canvas and
    /// the mouse at x 1440, x becomes 720 and cx becomes 240.
    /// </summary>
    public static Vector3 GetMousePositionInCanvas(RectTransform canvasRT)
    {
        // 屏幕坐标到UGUI坐标，以UI的左下角为坐标原点
        float x = Input.mousePosition.x / Screen.width * canvasRT.rect.width;
        float y = Input.mousePosition.y / Screen.height * canvasRT.rect.height;
        // UGUI坐标到，以UI中心为坐标原点的坐标
        float cx = x - canvasRT.rect.width / 2;
        float cy = y - canvasRT.rect.height / 2;
        return new Vector3(cx, cy, 0);
    }

    /// <summary>
    /// Adds the localPosition of this transform and of each ancestor below the root; the root's own
    /// offset is left out, and parent rotation and scale are ignored.
    /// </summary>
    public static Vector3 GetRootPosition(this Transform transform)
    {
        if (transform.parent == null)
            return Vector3.zero;
        return transform.localPosition + GetRootPosition(transform.parent);
    }

    public static Vector2 RotateRelatedVec(Vector2 v, Quaternion quaternion)
    {
        var vec3 = new Vector3(v.x, v.y, 0);
        vec3 = quaternion * vec3;
        // Rounding snaps quarter turns to whole cells: (1,0) rotated 90° about z gives (0,1)
        // rather than values off by a tiny float error.
        return new Vector2(Mathf.RoundToInt(vec3.x), Mathf.RoundToInt(vec3.y));
    }

    public static void ClearChildren(this GameObject gameObject)
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int i = 0; i < gameObject.transform.childCount; ++i)
            GameObject.Destroy(gameObject.transform.GetChild(i).gameObject);
    }

    public static long GetCurrentTimeStamp()
    {
        return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
    }

    public static long GetCurrentTimeStampMilli()
    {
        return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
    }

    // 仅支持文件夹拷贝
    // 不支持文件夹移动
    public static void CopyDirectory(string sourceDirPath, string SaveDirPath)
    {
        try
        {
            if (!Directory.Exists(SaveDirPath))
            {
                Directory.CreateDirectory(SaveDirPath);
            }
            var files = Directory.GetFiles(sourceDirPath);
            foreach (string item in files)
            {
                // Unity .meta files are skipped, and files already present at the destination are
                // left untouched.
                if (item.EndsWith(".meta")) continue;
                var localFullPath = SaveDirPath + "/" + Path.GetFileName(item);
                if (File.Exists(localFullPath))
                {
                    continue;
                }

                File.Copy(item, localFullPath, true);
            }
            var directories = Directory.GetDirectories(sourceDirPath);
            foreach (string directory in directories)
            {
                // Each recursive call has its own try, so an error inside one subfolder ends only
                // that subfolder's copy and is logged.
                CopyDirectory(directory, SaveDirPath + "/" + Path.GetFileName(directory));
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
        }
    }
    public static Sprite LoadSprite(string filename)
    {
        var tex = Resources.Load<Texture2D>(filename);
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }

    public static GameObject FindInScene(string name)
    {
        Scene activeScene = SceneManager.GetActiveScene();
        // GameObject.Find sees only active objects; the fallback below also finds inactive ones by
        // matching the first path segment against the active scene's root objects.
        var rs = GameObject.Find(name);
        if (rs != null)
            return rs;
        string topName = name;
        string paramName = "";
        if (name.IndexOf('/') != -1)
        {
            // For "Canvas/Panel/Button", topName is "Canvas" and paramName is "Panel/Button",
            // which is resolved under that root with Transform.Find.
            topName = name.Substring(0, name.IndexOf('/'));
            paramName = name.Substring(name.IndexOf('/') + 1);
        }
        var obj = activeScene.GetRootGameObjects().FirstOrDefault((go) =>
        {
            if (go.name == topName) return true;
            return false;
        });

        if (obj != null)
        {
            if (!string.IsNullOrEmpty(paramName))
            {
                obj = obj.transform.Find(paramName).gameObject;
            }
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Creates childType with its parameterless constructor and copies every instance property and
    /// field of the parent's runtime type onto it, so childType is expected to derive from that
    /// type. Errors are logged and give null.
    /// </summary>
    public static object CopyFromParentToChild(Type childType, object parent)
    {
        try
        {
            var child = childType.Assembly.CreateInstance(childType.FullName);
            var pt = parent.GetType();
            var p = pt.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var item in p)
            {
                item.SetValue(child, item.GetValue(parent));
            }

            var f = pt.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var item in f)
            {
                item.SetValue(child, item.GetValue(parent));
            }
            return child;
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError(e);
            return null;
        }
    }

    public static void DontDestroyToRoot(GameObject gameObject)
    {
        // DontDestroyOnLoad works only on root objects, so the call is applied to the topmost
        // ancestor and carries the whole hierarchy with it.
        if (gameObject.transform.parent == null)
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
        else
            DontDestroyToRoot(gameObject.transform.parent.gameObject);
    }

    public static GameObject GetRoot(this GameObject gameObject)
    {
        if (gameObject.transform.parent == null)
        {
            return gameObject;
        }
        else
        {
            return GetRoot(gameObject.transform.parent.gameObject);
        }
    }

    public static Vector3 OtherCanvasPlace(RectTransform rootCanvas, RectTransform toCanvas, Vector3 pos)
    {
        // A local point in rootCanvas goes to world space, then to screen space through the main
        // camera, then to a local point in toCanvas; the result has z of 0.
        var worldPos = rootCanvas.TransformPoint(pos);
        var viewPos = Camera.main.WorldToScreenPoint(worldPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(toCanvas, viewPos, Camera.main, out Vector2 localPos);
        return localPos;
    }
}
