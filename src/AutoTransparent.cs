/*
 * Makes an object briefly see-through and hides its child renderers, then lets both recover on
 * their own. BeTransparent resets the transparency to 0.85 and records the original shader.
 * CheckTransparency, repeated every 0.05 s, applies the alpha shader while the value is below 1,
 * raises the value each tick and restores the original shader once the value reaches 1.
 * BeInvisible disables the collected child renderers, which come back once 250 ms pass without
 * another BeInvisible call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{

    private Shader m_OldShader = null;
    private Color m_OldColor = Color.black;
    private float m_Transparency = 0.3f;

    private const float m_TargetTransparancy = 0.85f; // 0.0f - 1.0f
    private const float m_FallOff = 0.1f; //IF DONT KNOW WHAT IT DO JUST PLAY WITH THEM

    private bool invisible;
    private System.DateTime lastInvisible = System.DateTime.Now;

    private Renderer myRenderer;

    private Shader alphaShader;

    // Use this for initialization
    void Start()
    {
        myRenderer = GetComponent<Renderer>();
        GetRenderers();

        // The first check runs after m_FallOff seconds, then every 0.05 s.
        InvokeRepeating("CheckTransparency", m_FallOff, 0.05f);
        BeTransparent();
    }

    private List<Renderer> renderers = new List<Renderer>();

    private void GetRenderers()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            // Children tagged SeeThroughChild are left out, so BeInvisible never hides them.
            if (child.gameObject.tag != "SeeThroughChild")
            {
                renderers.Add(child.GetComponent<Renderer>());
            }
        }
    }

    void CheckTransparency()
    {
        if (alphaShader == null)
        {
            // The alpha shader is read from the GameManager on the object named Game Manager on
            // the first check, not in Start.
            alphaShader = GameObject.Find("Game Manager").GetComponent<GameManager>().AlphaShader;
        }

        // Object is transparented and needs to go to its old shader mode
        if (myRenderer != null)
        { 
            // Below 1 the alpha shader is used with that alpha. The value then rises by (1 - 0.85)
            // * 0.05 / 0.1 = 0.075 per tick, so from 0.85 it takes about two ticks, roughly 0.1 s,
            // to return to the old shader unless BeTransparent is called again.
            if (m_Transparency < 1.0f)
            {
                myRenderer.material.shader = alphaShader;

                Color tempColour = GetComponent<Renderer>().material.color;
                tempColour.a = m_Transparency;
                myRenderer.material.color = tempColour;
            }
            else
            {
                myRenderer.material.shader = m_OldShader;
            }
        }            

        // Regardless, it will start to fade back into view after being blocked, using maths!
        m_Transparency += (1.0f - m_TargetTransparancy) * 0.05f / m_FallOff;

        System.TimeSpan sinceInvisible = System.DateTime.Now - lastInvisible;

        if (sinceInvisible.TotalMilliseconds >= 250.0d)
        {
            BeVisible();
        }
        
    }

    // Makes the object transparent then main script controlls falloff back to full visibility
    public void BeTransparent()
    {
        m_Transparency = m_TargetTransparancy;

        // The shader is recorded only on the first call, which Start makes before any check swaps
        // it, so later calls never store the alpha shader here.
        if (m_OldShader == null)
        {
            m_OldShader = GetComponent<Renderer>().material.shader;
        }


    }

    public void BeInvisible()
    {
        if (!invisible)
        {
            foreach (var rend in renderers)
            {
                rend.enabled = false;
            }
        }

        invisible = true;

        lastInvisible = System.DateTime.Now;

        
    }

    private void BeVisible()
    {
        if (invisible)
        {
            foreach (var rend in renderers)
            {
                rend.enabled = true;
            }
        }

        invisible = false;
    }
}
