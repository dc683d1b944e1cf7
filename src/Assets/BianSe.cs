/*
 * Lets the player preview a hue for a monster's image with a slider and passes the chosen value to
 * MonsterSelect.bianseClick. Init must run first: it gives the image its own material from
 * yixingShader, seeds the slider from the monster's byColor and wires the slider and both buttons.
 * Slider moves update the shader's "_Hue", the label and the stored value, which submitting then
 * sends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BianSe : MonoBehaviour {
    public Image bianSeMonImg;
    public Button cancelBt, sumbitBt;
    public Slider bianSeSlider;
    public Shader yixingShader;
    public MonsterSelect monSel;
    private string bianSeValue;
    public Text colorText;
    public void Init(string currentMonId)
    {
        bianSeMonImg.overrideSprite = JhUtils.getMonseterModel(UserInfoJH.userMonsters[currentMonId].mid);
        bianSeMonImg.SetNativeSize();
        bianSeMonImg.rectTransform.sizeDelta *= 1.2f;
        // A new material per Init, so hue changes here affect only this image.
        Material yrd = new Material(yixingShader);//換色材質
        bianSeMonImg.material = yrd;//換色材質
        bianSeMonImg.material.renderQueue = 3000;
        bianSeSlider.value = int.Parse(UserInfoJH.userMonsters[currentMonId].byColor);
        bianSeMonImg.material.SetFloat("_Hue",bianSeSlider.value);
        colorText.text = "顏色值:" + bianSeSlider.value;
        // Stored up front so submitting without moving the slider sends the monster's current
        // color.
        bianSeValue = bianSeSlider.value.ToString();
        bianSeSlider.onValueChanged.AddListener(BianSeSlider);
        cancelBt.onClick.AddListener(CloseBianSe);
        sumbitBt.onClick.AddListener(sumbEvent);
    }
    private void BianSeSlider(float value)
    {
        bianSeMonImg.material.SetFloat("_Hue", value);
        colorText.text = "顏色值:" + value;
        bianSeValue = value.ToString();
    }
    private void sumbEvent()
    {
        monSel.bianseClick(bianSeValue);

    }
    public void CloseBianSe()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
