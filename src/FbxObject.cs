/*
 * Instantiates a numbered model prefab from Resources, collects the materials of every renderer in
 * its hierarchy, and starts it hidden. The setters then move, tint and show it, PlayAnimation
 * blends or queues its clips, and Release destroys the collected materials and the instance, after
 * which m_obj is null and no other method can be used.
 */
using UnityEngine;
using System.Collections.Generic;

public class FbxObject {
    public Transform m_obj;
    public Material[] m_materials;
    float m_defScale = 1f;
    WrapMode m_mode;
    public float m_blend_time = 0.3f;

    public FbxObject(int no) {
	List<Material> materials = new List<Material>();

	// The number is padded to four digits, so 7 loads "fbx/c0007".
	m_obj = (Object.Instantiate(Resources.Load("fbx/c" + no.ToString("D4"))) as GameObject).transform;
	if(no==10) {
	    // Only model 10 gets this factor, which SetScale multiplies into every scale it applies.
	    m_defScale = 0.4f;
	}
	MaterialScan(materials,m_obj);
	m_materials = materials.ToArray();
	m_obj.gameObject.SetActiveRecursively(false);
    }

    public void MaterialScan(List<Material> list, Transform node) {
	if(node.renderer != null && node.renderer.materials != null) {
	    foreach(Material m in node.renderer.materials) {		
		list.Add(m);
	    }
	}
	foreach(Transform child in node) {
	    MaterialScan(list,child);
	}
    }

    public void SetScale(Vector3 scale) {
	m_obj.localScale = scale * m_defScale;
    }

    public void SetPosition(Vector3 pos) {
	m_obj.position = pos;
    }
		
    public void SetRotation(Vector3 euler) {
	m_obj.rotation = Quaternion.Euler(euler);
    }

    public void SetVisible(bool bVisible) {
	m_obj.gameObject.SetActiveRecursively(bVisible);
    }

    public void SetColor(Color color) {
	foreach(Material m in m_materials) {
	    m.color = color;
	}
    }

    /// <summary>
    /// seqNo 0 plays "Take 001". If not forced and a clip is still playing, a looping previous clip
    /// cross-fades into the new one over m_blend_time, and any other previous clip finishes first
    /// while the new one is queued. m_mode starts at the enum default rather than Loop, so the
    /// first unforced call made during playback queues.
    /// </summary>
    public void PlayAnimation(int seqNo, bool bForce = false) {
	string name = "Take " + (seqNo + 1).ToString("D3");
	if(!bForce && m_obj.animation.isPlaying) {
	    if(m_mode == WrapMode.Loop) {
		m_obj.animation.CrossFade(name, m_blend_time);
	    } else {
		m_obj.animation.PlayQueued(name);
	    }
	} else {
	    m_obj.animation.Play(name);
	}
	// This records the new clip's wrap mode so that the next call can choose between cross-fading
	// and queueing.
	m_mode = m_obj.animation[name].wrapMode;
    }

    public bool IsEndAnimation() {
	return !m_obj.animation.isPlaying;
    }

    public void Release() {
	foreach(Material m in m_materials) {
	    Object.Destroy(m);
	}
	Object.Destroy(m_obj.gameObject);
	m_obj = null;
    }
}
