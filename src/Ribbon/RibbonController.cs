/*
 * Defines an Excel ribbon tab and routes its clicks. GetCustomUI returns the ribbon XML: one tab
 * with six groups of buttons and split-button menus. Office binds the onAction and getImage
 * attributes by name to the public methods Axn and getImg. Axn maps the clicked control's id to a
 * form and opens a new instance without blocking. getImg gives every control the same icon. A new
 * command needs a button id in the XML with onAction='Axn' and a case with the same string in Axn.
 * The id match is case-sensitive.
 */
using ExcelDna.Integration.CustomUI;
using parietal;
using parietal.Properties;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ribbon
{
    /// <summary>
    /// Office reaches ribbon callbacks through COM, so the class must be COM-visible for Axn and
    /// getImg to be called.
    /// </summary>
    [ComVisible(true)]
    public class RibbonController : ExcelRibbon
    {
        /// <summary>
        /// RibbonID is ignored, so the same XML is returned for any ribbon Office asks about. The
        /// callback names inside the XML must stay in step with the method names below. If a method
        /// is renamed and the XML is not, that callback no longer binds.
        /// </summary>
        override public string GetCustomUI(string RibbonID)
        {
            // The head button of each split button (gp0sp0btn, gp1sp0btn and so on) has a label
            // and image but no onAction, so only the items in its menu run anything. For example,
            // OLS lives in menu gp1sp0menu under head button LM. Its id btnOls reaches Axn, which
            // opens FormOLS. The ANOVA button's id is the lowercase btnanova, and Axn matches that
            // exact spelling.
            return @"
      <customUI xmlns='http://schemas.microsoft.com/office/2006/01/customui'>
      <ribbon>
        <tabs>
          <tab id='ParietalTab' label='Parietal'>

            <group id='gp0' label='Preprocessing'>
              <button id='btnScaling'        label='SCALE'    onAction='Axn' getImage='getImg'/>
              <button id='btnImpute'         label='IMPUTE'   onAction='Axn' getImage='getImg'/>
              <button id='btnSmooth'         label='SMOOTH'   onAction='Axn' getImage='getImg'/>
              <splitButton id='gp0sp0' size='normal'>
                  <button id='gp0sp0btn' label='ENCODE' getImage='getImg'/>
                  <menu id='gp0sp0menu'>
                      <button id='btnOnehot'   label='ONEHOT'   onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >              
            </group >

            <group id='gp1' label='Regression'>
              <splitButton id='gp1sp0' size='normal'>
                  <button id='gp1sp0btn' label='LM' getImage='getImg'/>
                  <menu id='gp1sp0menu'>
                      <button id='btnOls'    label='OLS'    onAction='Axn' getImage='getImg'/>
                      <button id='btnOlst'   label='OLST'   onAction='Axn' getImage='getImg'/>
                      <button id='btnRobust' label='ROBUST' onAction='Axn' getImage='getImg'/>
                      <button id='btnRidge'  label='RIDGE'  onAction='Axn' getImage='getImg'/>
                      <button id='btnLasso'  label='LASSO'  onAction='Axn' getImage='getImg'/>
                      <button id='btnLad'    label='LAD'    onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
              <button id='btnGlm'  label='GLM'   onAction='Axn' getImage='getImg'/>
              <button id='btnPlsr' label='PLSR'  onAction='Axn' getImage='getImg'/>
            </group >

            <group id='gp2' label='Decomposition'>
              <button id='btnFactan'  label='FACTAN' onAction='Axn' getImage='getImg'/>
              <button id='btnCca'  label='CCA' onAction='Axn' getImage='getImg'/>
              <splitButton id='gp2sp0' size='normal'>
                <button id='gp2sp0btn' label='MTXOPS' getImage='getImg'/>
                  <menu id='gp2sp0menu'>
                    <button id='btnSvd'  label='SVD'  onAction='Axn' getImage='getImg'/>
                    <button id='btnQr'   label='QR'   onAction='Axn' getImage='getImg'/>
                    <button id='btnPca'  label='PCA'  onAction='Axn' getImage='getImg'/>
                    <button id='btnNmf'  label='NNMF' onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
            </group >

            <group id='gp3' label='Econometrics'>
              <button id='btnAr'      label='AR'     onAction='Axn' getImage='getImg'/>
              <button id='btnAcfPacf' label='P/ACF'  onAction='Axn' getImage='getImg'/>
              <splitButton id='gp3sp0' size='normal'>
                <button id='gp3sp0btn' label='COINT' getImage='getImg'/>
                  <menu id='gp3sp0menu'>
                    <button id='btnJohansen'   label='JOHANSEN'   onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
              <splitButton id='gp3sp1' size='normal'>
                <button id='gp3sp1btn' label='VOL' getImage='getImg'/>
                  <menu id='gp3sp1menu'>
                    <button id='btnGarch'   label='GARCH'   onAction='Axn' getImage='getImg'/>
                    <button id='btnVolMcmc' label='MCMC'    onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
            </group >

            <group id='gp4' label='Testing'>
              <button id='btnLoc'    label='LOC'       onAction='Axn' getImage='getImg'/>
              <splitButton id='gp4sp0' size='normal'>
                <button id='gp4sp0btn' label='DISP' getImage='getImg'/>
                  <menu id='gp4sp0menu'>
                    <button id='btnVartest'  label='VARTESTS' onAction='Axn' getImage='getImg'/>
                    <button id='btnLevene'   label='LEVENE'   onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
              <splitButton id='gp4sp1' size='normal'>
                <button id='gp4sp1btn' label='DIST' getImage='getImg'/>
                  <menu id='gp4sp1menu'>
                    <button id='btnChiSqTest' label='CHISQ' onAction='Axn' getImage='getImg'/>
                    <button id='btnJbtest'    label='JB'    onAction='Axn' getImage='getImg'/>
                    <button id='btnKstest1'   label='KS1'  onAction='Axn' getImage='getImg'/>
                    <button id='btnKstest2'   label='KS2'  onAction='Axn' getImage='getImg'/>
                  </menu>
              </splitButton >
              <button id='btnanova'  label='ANOVA' onAction='Axn' getImage='getImg'/>

            </group >

            <group id='gp5' label='Manager'>
              <button id='btnSim'   label='Manage Jobs' onAction='Axn' getImage='getImg'/>
              <button id='btnAbout' label='About'       onAction='Axn' getImage='getImg'/>
            </group >
          </tab>
        </tabs>
      </ribbon>
    </customUI>";
        }

        /// <summary>
        /// Each click builds a new form and calls Show, so the form opens without blocking Excel.
        /// Repeated clicks open more windows rather than reusing one.
        /// </summary>
        public void Axn(IRibbonControl control)
        {
            // Every id in the XML with onAction='Axn' has a case below. Some form names differ
            // from their labels: btnLoc opens FormHtlocation, btnVartest (VARTESTS) opens
            // FormVariancetests, and btnNmf (NNMF) opens FormNmf.
            switch(control.Id)
            {
                case "btnSim":
                    new FormSimManager().Show();
                    break;
                case "btnAbout":
                    new FormAbout().Show();
                    break;
                case "btnOls":
                    new FormOLS().Show();
                    break;
                case "btnLad":
                    new FormLad().Show();
                    break;
                case "btnRobust":
                    new FormRobust().Show();
                    break;
                case "btnOlst":
                    new FormOlst().Show();
                    break;
                case "btnRidge":
                    new FormRidge().Show();
                    break;
                case "btnLasso":
                    new FormLasso().Show();
                    break;
                case "btnVolMcmc":
                    new FormVolMCMC().Show();
                    break;
                case "btnGarch":
                    new FormGarch().Show();
                    break;
                case "btnAcfPacf":
                    new FormAcfPacf().Show();
                    break;
                case "btnPlsr":
                    new FormPlsr().Show();
                    break;
                case "btnCca":
                    new FormCca().Show();
                    break;
                case "btnQr":
                    new FormQr().Show();
                    break;
                case "btnSvd":
                    new FormSvd().Show();
                    break;
                case "btnNmf":
                    new FormNmf().Show();
                    break;
                case "btnPca":
                    new FormPca().Show();
                    break;
                case "btnFactan":
                    new FormFactan().Show();
                    break;
                case "btnGlm":
                    new FormGlm().Show();
                    break;
                case "btnLoc":
                    new FormHtlocation().Show();
                    break;
                case "btnVartest":
                    new FormVariancetests().Show();
                    break;
                case "btnLevene":
                    new FormLevene().Show();
                    break;
                case "btnChiSqTest":
                    new FormChiSqTest().Show();
                    break;
                case "btnanova":
                    new FormAnova().Show();
                    break;
                case "btnJbtest":
                    new FormJbtest().Show();
                    break;
                case "btnKstest1":
                    new FormKstest1().Show();
                    break;
                case "btnKstest2":
                    new FormKstest2().Show();
                    break;
                case "btnScaling":
                    new FormScaling().Show();
                    break;
                case "btnImpute":
                    new FormImpute().Show();
                    break;
                case "btnSmooth":
                    new FormSmooth().Show();
                    break;
                case "btnOnehot":
                    new FormOnehot().Show();
                    break;
                case "btnJohansen":
                    new FormJohansen().Show();
                    break;
                case "btnAr":
                    new FormAr().Show();
                    break;
                // Only an id added to the XML without a matching case lands here. Such a click
                // shows a message and opens no form.
                default:
                    MessageBox.Show("Not Implemented");
                    break;
            }
        }

        /// <summary>
        /// Office calls this once per control that has getImage, including split-button heads. The
        /// control is ignored, so every control gets the same embedded bitmap.
        /// </summary>
        public Bitmap getImg(IRibbonControl control)
        {
            return Resources.excel_button_icon;
        }

    }
}
