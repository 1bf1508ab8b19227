/*
 * Keeps the list of image-correction templates in memory and stores it under the current user's
 * registry hive. The constructor loads the list at once through Serialize(false), and Dispose
 * writes it back through Serialize(true). Edits made to m_Templates in between, including those
 * made in the dialog that Add opens, are saved only if Dispose is called. Loading takes one of
 * four paths: with no saved key it adds a single built-in template; on a first run it adds eleven
 * built-in presets and ignores saved data; for version 5 it reads every saved template; for any
 * other version it keeps saved templates except eight listed names and then appends the presets.
 * Each template is a TemplateData value and is written as one subkey named by its index.
 */
using System;
using System.Diagnostics;
using System.Collections;
using Microsoft.Win32;

namespace TemplateSystem
{
	/// <summary>
	/// Holds the templates as boxed TemplateData values in list order, and that order is also the
	/// numbering of the subkeys when the list is saved.
	/// </summary>
	public class TemplateCollection
	{
		/// <summary>
		/// Full registry path below HKEY_CURRENT_USER for the saved templates; the constructor
		/// appends \Templates to the path it receives, so "A\B" becomes "A\B\Templates".
		/// </summary>
		public string m_MainRegPath;
		/// <summary>
		/// TemplateData is a struct, so each element is a boxed copy; changing a field of a value
		/// read out of the list changes only that copy until it is stored back at its index.
		/// </summary>
		public ArrayList m_Templates;
		/// <summary>
		/// When set and a saved key exists, loading skips the saved templates and adds only the
		/// built-in presets.
		/// </summary>
		public bool		m_bFirstRun;
		/// <summary>
		/// Picks the load path when a saved key exists and m_bFirstRun is false: 5 reads every
		/// saved template, and any other value filters saved names and then appends the presets.
		/// </summary>
		public int		m_iVersion;

		/// <summary>
		/// All fields are set before Serialize(false) runs, because loading reads m_bFirstRun,
		/// m_iVersion and m_MainRegPath and appends to m_Templates.
		/// </summary>
		public TemplateCollection(string regpath, bool bFirst, int iVersion)
		{
			m_bFirstRun = bFirst;
			m_iVersion = iVersion;
			m_MainRegPath = regpath + @"\Templates";
			m_Templates = new ArrayList();
			Serialize(false);
		}

		/// <summary>
		/// The only place the list is written, so templates added or changed since construction are
		/// lost unless this is called.
		/// </summary>
		public void Dispose()
		{
			Serialize(true);
		}

		/// <summary>
		/// Passes this collection's own ArrayList to the new-template dialog by ref, so the dialog
		/// works on the live list. Returns true only when the dialog closed with OK.
		/// </summary>
		public bool Add()
		{
			formNewTemplate Dlg = new formNewTemplate(ref m_Templates);
			Dlg.ShowDialog();
			Dlg.Dispose();

			if(Dlg.DialogResult == System.Windows.Forms.DialogResult.OK)
				return true;

			return false;
		}

		/// <summary>
		/// true writes m_Templates to the registry and false fills it from the registry. Loading
		/// appends rather than clearing, so it is meant to run once on an empty list, as the
		/// constructor does.
		/// </summary>
		private void Serialize(bool bWriteTemplates)
		{
			int i, iscale;
			RegistryKey Key;
			
			if(bWriteTemplates)
			{
				try
				{
					// The whole Templates subtree is removed first so that numbered subkeys left
					// over from a longer earlier list do not survive. If the subtree does not
					// exist yet, the exception is only traced and writing goes on.
					Registry.CurrentUser.DeleteSubKeyTree(m_MainRegPath);
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.Message);
				}
				Key = Registry.CurrentUser.CreateSubKey(m_MainRegPath);
				Trace.WriteLine(Key.Name);

				// Loading visits subkeys 0 to ntemp-1, so this count must match the number of
				// subkeys written below.
				Key.SetValue("ntemp", m_Templates.Count);
				for(i = 0; i < m_Templates.Count; i++)
				{
					// Each template goes to a subkey named by its index; for example, the third
					// template is written to "2".
					RegistryKey SubKey = Key.CreateSubKey(i.ToString());
					TemplateData data = (TemplateData)m_Templates[i];
					// A failing SetValue ends writing for this template only. Values after it are
					// not written, but the subkey is still closed and the loop moves on to the
					// next template.
					try
					{
						SubKey.SetValue("Name", data.Name);
						// Booleans are stored as 1 or 0, and loading treats only 1 as true.
						SubKey.SetValue("bTint", ((data.bTint) ? 1 : 0));
						SubKey.SetValue("iTint", data.iTintMethod);
						// The tint scale is stored in tenths, and the 0.001 keeps the truncating
						// cast from losing a step. 0.9f widens to about 0.89999998, and times 10
						// that is about 8.9999998, which the cast alone would turn into 8. With
						// the offset the result is 9, which reads back as 0.9.
						iscale = (int)(data.fTintScale * 10.0 + 0.001);
						SubKey.SetValue("fTint", iscale);
						SubKey.SetValue("bTCC", ((data.bTCC) ? 1 : 0));
						SubKey.SetValue("iBH", data.iBlackEnhance);
						SubKey.SetValue("bVF", ((data.bVF) ? 1 : 0));
						SubKey.SetValue("bASS", ((data.bASS) ? 1 : 0));
						SubKey.SetValue("bSharpen", ((data.bSharpen) ? 1: 0));
						SubKey.SetValue("sharpscale", data.iSharpenScale);
						SubKey.SetValue("bContrast", ((data.bContrast) ? 1 : 0));
						SubKey.SetValue("iTCC", data.iTCC);
						SubKey.SetValue("iStrength", data.iStrength);
						SubKey.SetValue("iCeiling", data.iCeiling);
						SubKey.SetValue("iTarget", data.iTarget);
						SubKey.SetValue("iContrast", data.iContrast);
						SubKey.SetValue("Curve", data.iCurve);
						SubKey.SetValue("ideltar", data.iDeltaRed);
						SubKey.SetValue("ideltag", data.iDeltaGreen);
						SubKey.SetValue("ideltab", data.iDeltaBlue);
						SubKey.SetValue("lghtdffsn", ((data.bLightDiffusion) ? 1 : 0));
						SubKey.SetValue("dcf", ((data.bDCF) ? 1 : 0));
						SubKey.SetValue("skintone", ((data.bSkinTone) ? 1 : 0));
						SubKey.SetValue("skintonescale", data.iSkinToneScale);
						SubKey.SetValue("dcfmode", data.iDCFMode);
						SubKey.SetValue("noiseremoval", ((data.bNoiseRemoval) ? 1 : 0));
						SubKey.SetValue("nwsetting", data.iSetting);
						SubKey.SetValue("nrstrength", data.iNRStrengthOffset);
						SubKey.SetValue("nrdetail", data.iNRDetailOffset);
						SubKey.SetValue("redeye", ((data.bRedEyeCorrection) ? 1 : 0));
						SubKey.SetValue("bias", data.iBias);
						// The bias scale is stored in hundredths; the 0.001 guards the cast as for
						// the tint. For example, 0.29f is written as 29 and read back as 0.29.
						SubKey.SetValue("biasscale", (int)(data.fBiasScale * 100 + 0.001));
					}
					catch(UnauthorizedAccessException UnauthE)
					{
						Trace.WriteLine("Access denied." + UnauthE.ToString());
					}
					catch(Exception e)
					{
						Trace.WriteLine("Unable to write value." + e.ToString());
					}
					SubKey.Close();
				}
				Key.Close();
			}
			else
			{
				// OpenSubKey returns null when the Templates key does not exist, for example
				// before anything has been saved.
				Key = Registry.CurrentUser.OpenSubKey(m_MainRegPath);
				if(Key == null)
				{
					// Only this one template is added when nothing is saved, whatever m_bFirstRun
					// is. It is declared without default(), so the compiler requires every field
					// to be set below before Add, and a field added to TemplateData must be set
					// here too.
					TemplateData data1;

					data1.Name = "Lornetra Defaults";
					data1.bTint = false;
					data1.iTintMethod = 1;
					data1.fTintScale = .9f;
					data1.bTCC = true;
					data1.iBlackEnhance = 12;
					data1.bVF = true;
					data1.bASS = true;
					data1.bSharpen = true;
					data1.iSharpenScale = 10;
					data1.bContrast = true;
					data1.iTCC = 2;
					data1.iStrength = 80;
					data1.iCeiling = 100;
					data1.iTarget = 60;
					data1.iContrast = 95;
					data1.iCurve = 1;
					data1.iDeltaRed = 0;
					data1.iDeltaGreen = 0;
					data1.iDeltaBlue = 0;
					data1.bDCF = false;
					data1.iDCFMode = 0;
					data1.bLightDiffusion = false;
					data1.bSkinTone = false;
					data1.iSkinToneScale = 10;
					data1.bNoiseRemoval = false;
					data1.iSetting = 0;
					data1.iNRStrengthOffset = 0;
					data1.iNRDetailOffset = 0;
					data1.bRedEyeCorrection = false;
					data1.iBias = 0;
					data1.fBiasScale = 0.9f;

					m_Templates.Add(data1);
				}
				else
				{
					Trace.WriteLine(Key.Name);

					// ntemp is expected to hold an integer, and the subkey loops below visit
					// indexes 0 to count-1.
					int count = (int)Key.GetValue("ntemp");

					// On a first run the saved subkeys are not read at all; the list becomes these
					// eleven presets, in this order.
					if(m_bFirstRun)
					{
						AddVividDetails31();
						AddDefault31();
						AddIndigo();
						AddNexpressPrinting();
						AddLandscape31();
						AddFixDark31();
						AddBrightenComplexion31();
						AddNoiseRemoval31();
						AddTintRemoval31();
						AddShadowHighlight31();
						AddPortrait31();
					}
					else
					{
						// With a saved key and no first run, version 5 loads every stored template
						// as it stands and adds no presets.
						if(m_iVersion == 5)
						{
							for(i = 0; i < count; i++)
							{
								// Subkeys are opened by index name, the same numbering the write
								// path uses.
								RegistryKey SubKey = Key.OpenSubKey(i.ToString());
								TemplateData data;

								// The name and the values through iContrast are read without a
								// guard, so every saved template must have them. Each later group
								// is wrapped in its own try so that templates lacking those values
								// still load with defaults.
								data.Name = (string)SubKey.GetValue("Name");

								// Only a stored 1 gives true; 0 or any other integer gives false.
								data.bTint = ((int)SubKey.GetValue("bTint") == 1) ? true : false;
								data.iTintMethod = (int)SubKey.GetValue("iTint");
								data.bTCC = ((int)SubKey.GetValue("bTCC") == 1) ? true : false;
								data.bVF = ((int)SubKey.GetValue("bVF") == 1) ? true : false;
								data.bASS = ((int)SubKey.GetValue("bASS") == 1) ? true : false;
								data.bSharpen = ((int)SubKey.GetValue("bSharpen") == 1) ? true : false;
								data.bContrast = ((int)SubKey.GetValue("bContrast") == 1) ? true : false;
								data.iTCC = (int)SubKey.GetValue("iTCC");
								data.iStrength = (int)SubKey.GetValue("iStrength");
								data.iCeiling = (int)SubKey.GetValue("iCeiling");
								data.iTarget = (int)SubKey.GetValue("iTarget");
								data.iContrast = (int)SubKey.GetValue("iContrast");
								// If any of the three deltas is missing or not an integer, all
								// three fall back to 0.
								try
								{
									data.iDeltaRed = (int)SubKey.GetValue("ideltar");
									data.iDeltaGreen = (int)SubKey.GetValue("ideltag");
									data.iDeltaBlue = (int)SubKey.GetValue("ideltab");
								}
								catch (Exception ex)
								{
									Trace.WriteLine("Template:" + ex.ToString());
									data.iDeltaRed = 0;
									data.iDeltaGreen = 0;
									data.iDeltaBlue = 0;
								}

								// A failure anywhere in this group resets the whole group,
								// including values already read. For example, if dcfmode is
								// missing, a sharpscale of 15 read before it is still replaced by
								// 10.
								try
								{
									// Every catch sets each field its try sets; this is required
									// because data is declared without default(), and the compiler
									// must see every field assigned on both outcomes before Add.
									data.iSharpenScale = (int)SubKey.GetValue("sharpscale");
									data.bLightDiffusion = ((int)SubKey.GetValue("lghtdffsn") == 1) ? true : false;
									data.bDCF = ((int)SubKey.GetValue("dcf") == 1) ? true : false;
									data.iDCFMode = (int)SubKey.GetValue("dcfmode");
									data.bSkinTone = ((int)SubKey.GetValue("skintone") == 1) ? true : false;
									data.iSkinToneScale = (int)SubKey.GetValue("skintonescale");
									data.bNoiseRemoval = ((int)SubKey.GetValue("noiseremoval") == 1) ? true : false;
									data.iSetting = (int)SubKey.GetValue("nwsetting");
									data.bRedEyeCorrection = ((int)SubKey.GetValue("redeye") == 1) ? true : false;
								}
								catch(Exception e)
								{
									Trace.WriteLine(e.ToString());
									data.iSharpenScale = 10;
									data.bLightDiffusion = false;
									data.bDCF = false;
									data.iDCFMode = 0;
									data.bSkinTone = false;
									data.iSkinToneScale = 10;
									data.bNoiseRemoval = false;
									data.iSetting = 0;
									data.bRedEyeCorrection = false;
								}

								// A missing Curve falls back to 2 here, while the built-in
								// template for the no-key case uses 1.
								try
								{
									data.iCurve = (int)SubKey.GetValue("Curve");
								}
								catch(Exception e)
								{
									Trace.WriteLine(e.ToString());
									data.iCurve = 2;
								}

								try
								{
									// A missing iBH falls back to 12.
									data.iBlackEnhance = (int)SubKey.GetValue("iBH");
								}
								catch(Exception e)
								{
									data.iBlackEnhance = 12;
									Trace.WriteLine(e.Message);
								}

								// The scales are stored as integers: a biasscale of 29 becomes
								// 0.29 and an fTint of 9 becomes 0.9. Because fTint is read last,
								// a missing bias or biasscale also sets the tint scale to 0.9 even
								// when fTint is present, and the bias scale then falls back to
								// 1.0.
								try
								{
									data.iBias = (int)SubKey.GetValue("bias");
									int scale = (int)SubKey.GetValue("biasscale");
									data.fBiasScale = ((float)scale) / 100.0f;
									iscale = (int)SubKey.GetValue("fTint");
									data.fTintScale = ((float)iscale / 10.0f);
								}
								catch(Exception e)
								{
									Trace.WriteLine(e.ToString());
									data.iBias = 0;
									data.fBiasScale = 1.0f;
									data.fTintScale = 0.9f;
								}

								try
								{
									// The two noise-removal offsets fall back to 0 together.
									data.iNRStrengthOffset = (int)SubKey.GetValue("nrstrength");
									data.iNRDetailOffset = (int)SubKey.GetValue("nrdetail");
								}
								catch(Exception e)
								{
									Trace.WriteLine(e.ToString());
									data.iNRStrengthOffset = 0;
									data.iNRDetailOffset = 0;
								}

								// Templates are added in subkey order, so the list keeps its saved
								// order.
								m_Templates.Add(data);
								SubKey.Close();
							}
						}
						else
						{
							// For any version other than 5, saved templates are filtered by name,
							// and the presets are appended after the loop.
							for(i = 0; i < count; i++)
							{
								RegistryKey SubKey = Key.OpenSubKey(i.ToString());
								string name;
								// addit is set for a name in the list below, and a set addit means
								// the template is skipped, not added.
								bool addit = false;
								TemplateData data;

								name = (string)SubKey.GetValue("Name");
								// Names are compared exactly and case-sensitively, and only these
								// eight are dropped. A saved template with the same name as a
								// preset appended below, such as "Landscape", is kept, and the
								// preset is added as well.
								if(name.Equals("Perfectly Clear for screen"))
									addit = true;
								else if(name.Equals("Perfectly Clear for printing"))
									addit = true;
								else if(name.Equals("Portrait"))
									addit = true;
								else if(name.Equals("Vivid"))
									addit = true;
								else if(name.Equals("Camera phones"))
									addit = true;
								else if(name.Equals("Noisy images"))
									addit = true;
								else if(name.Equals("Full spectrum"))
									addit = true;
								else if(name.Equals("Tint removal"))
									addit = true;

								// The reading below matches the version 5 path field for field,
								// with the same fallbacks.
								if(!addit)
								{
									data.Name = name;
									data.bTint = ((int)SubKey.GetValue("bTint") == 1) ? true : false;
									data.iTintMethod = (int)SubKey.GetValue("iTint");
									data.bTCC = ((int)SubKey.GetValue("bTCC") == 1) ? true : false;
									data.bVF = ((int)SubKey.GetValue("bVF") == 1) ? true : false;
									data.bASS = ((int)SubKey.GetValue("bASS") == 1) ? true : false;
									data.bSharpen = ((int)SubKey.GetValue("bSharpen") == 1) ? true : false;
									data.bContrast = ((int)SubKey.GetValue("bContrast") == 1) ? true : false;
									data.iTCC = (int)SubKey.GetValue("iTCC");
									data.iStrength = (int)SubKey.GetValue("iStrength");
									data.iCeiling = (int)SubKey.GetValue("iCeiling");
									data.iTarget = (int)SubKey.GetValue("iTarget");
									data.iContrast = (int)SubKey.GetValue("iContrast");
									try
									{
										data.iDeltaRed = (int)SubKey.GetValue("ideltar");
										data.iDeltaGreen = (int)SubKey.GetValue("ideltag");
										data.iDeltaBlue = (int)SubKey.GetValue("ideltab");
									}
									catch (Exception ex)
									{
										Trace.WriteLine("Template:" + ex.ToString());
										data.iDeltaRed = 0;
										data.iDeltaGreen = 0;
										data.iDeltaBlue = 0;
									}

									try
									{
										data.iSharpenScale = (int)SubKey.GetValue("sharpscale");
										data.bLightDiffusion = ((int)SubKey.GetValue("lghtdffsn") == 1) ? true : false;
										data.bDCF = ((int)SubKey.GetValue("dcf") == 1) ? true : false;
										data.iDCFMode = (int)SubKey.GetValue("dcfmode");
										data.bSkinTone = ((int)SubKey.GetValue("skintone") == 1) ? true : false;
										data.iSkinToneScale = (int)SubKey.GetValue("skintonescale");
										data.bNoiseRemoval = ((int)SubKey.GetValue("noiseremoval") == 1) ? true : false;
										data.iSetting = (int)SubKey.GetValue("nwsetting");
										data.bRedEyeCorrection = ((int)SubKey.GetValue("redeye") == 1) ? true : false;
									}
									catch(Exception e)
									{
										Trace.WriteLine(e.ToString());
										data.iSharpenScale = 10;
										data.bLightDiffusion = false;
										data.bDCF = false;
										data.iDCFMode = 0;
										data.bSkinTone = false;
										data.iSkinToneScale = 10;
										data.bNoiseRemoval = false;
										data.iSetting = 0;
										data.bRedEyeCorrection = false;
									}

									try
									{
										data.iCurve = (int)SubKey.GetValue("Curve");
									}
									catch(Exception e)
									{
										Trace.WriteLine(e.ToString());
										data.iCurve = 2;
									}

									try
									{
										data.iBlackEnhance = (int)SubKey.GetValue("iBH");
									}
									catch(Exception e)
									{
										data.iBlackEnhance = 12;
										Trace.WriteLine(e.Message);
									}

									try
									{
										data.iBias = (int)SubKey.GetValue("bias");
										int scale = (int)SubKey.GetValue("biasscale");
										data.fBiasScale = ((float)scale) / 100.0f;
										iscale = (int)SubKey.GetValue("fTint");
										data.fTintScale = ((float)iscale / 10.0f);
									}
									catch(Exception e)
									{
										Trace.WriteLine(e.ToString());
										data.iBias = 0;
										data.fBiasScale = 1.0f;
										data.fTintScale = 0.9f;
									}

									try
									{
										data.iNRStrengthOffset = (int)SubKey.GetValue("nrstrength");
										data.iNRDetailOffset = (int)SubKey.GetValue("nrdetail");
									}
									catch(Exception e)
									{
										Trace.WriteLine(e.ToString());
										data.iNRStrengthOffset = 0;
										data.iNRDetailOffset = 0;
									}

									m_Templates.Add(data);
								}
								// The subkey is closed whether or not the template was kept.
								SubKey.Close();
							}
						
							// The presets go after the kept templates, in a different order from
							// the first-run path: "Traditional" comes first here, but "Vivid
							// Details" comes first there.
							AddDefault31();
							AddIndigo();
							AddNexpressPrinting();
							AddLandscape31();
							AddPortrait31();
							AddNoiseRemoval31();
							AddFixDark31();
							AddTintRemoval31();
							AddShadowHighlight31();
							AddBrightenComplexion31();
							AddVividDetails31();
						}
					}
					// Closed only in the branch where the key was opened.
					Key.Close();
				}
			}
		}

		/// <summary>
		/// Starts from default(TemplateData), so the fields not set below (fTintScale, iBias and
		/// fBiasScale) stay 0. Like the other preset builders, it appends to m_Templates.
		/// </summary>
		private void AddPerfectlyClearForScreen()
		{
			TemplateData data = default(TemplateData);
			data.Name = "Perfectly Clear for screen";

			data.bDCF = false;
			data.iDCFMode = 0;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bTCC = true;
			data.iTCC = 5;

			data.bSharpen = true;
			data.iSharpenScale = 12;

			data.bContrast = true;
			data.iContrast = 100;
			data.iCurve = 18;
		
			data.bTint = false;
			data.iTintMethod = 1;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;
	
			data.bRedEyeCorrection = true;

			data.bLightDiffusion = false;

			data.bSkinTone = false;
			data.iSkinToneScale = 10;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Same as the screen template apart from the name, a higher iTCC (20), a higher sharpen
		/// scale (25) and curve 2. fTintScale, iBias and fBiasScale also stay 0 here.
		/// </summary>
		private void AddPerfectlyClearForPrinting()
		{
			TemplateData data = default(TemplateData);
			data.Name = "Perfectly Clear for printing";

			data.bDCF = false;
			data.iDCFMode = 0;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bTCC = true;
			data.iTCC = 20;

			data.bSharpen = true;
			data.iSharpenScale = 25;

			data.bContrast = true;
			data.iContrast = 100;
			data.iCurve = 2;
		
			data.bTint = false;
			data.iTintMethod = 1;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;
	
			data.bRedEyeCorrection = true;

			data.bLightDiffusion = false;

			data.bSkinTone = false;
			data.iSkinToneScale = 10;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Also starts from default(TemplateData), which leaves the tint scale, iBias and the bias
		/// scale at 0. Its name is not among the eight the loader filters.
		/// </summary>
		private void AddPortrait()
		{
			TemplateData data = default(TemplateData);
			data.Name = "Portrait (v.3)";

			data.bDCF = false;
			data.iDCFMode = 0;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 60;
			data.iTarget = 60;

			data.bTCC = true;
			data.iTCC = 2;

			data.bSharpen = true;
			data.iSharpenScale = 6;

			data.bContrast = true;
			data.iContrast = 100;
			data.iCurve = 18;
		
			data.bTint = false;
			data.iTintMethod = 1;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;
	
			data.bRedEyeCorrection = true;

			data.bLightDiffusion = true;

			data.bSkinTone = true;
			data.iSkinToneScale = 2;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Declared without default(), so the compiler requires every field to be set before Add.
		/// Every preset builder written this way must be updated when TemplateData gains a field. A
		/// bias scale of 0 is saved as 0.
		/// </summary>
		private void AddDefault31()
		{
			TemplateData data;
			data.Name = "Traditional";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 93;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 10;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Like "Traditional" but with lower contrast (80) and sharpen scale (8), red-eye
		/// correction off and iSetting 1.
		/// </summary>
		private void AddLandscape31()
		{
			TemplateData data;
			data.Name = "Landscape";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 80;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 8;

			data.bNoiseRemoval = false;
			data.iSetting = 1;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = false;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Turns on skin tone (scale 5), DCF and noise removal with iSetting 1, and lowers the
		/// ceiling to 75 and iTCC to 1.
		/// </summary>
		private void AddPortrait31()
		{
			TemplateData data;
			data.Name = "Portrait";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 75;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 90;
			data.iCurve = 1;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 1;

			data.bDCF = true;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 8;

			data.bNoiseRemoval = true;
			data.iSetting = 1;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = true;
			data.iSkinToneScale = 5;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Noise removal with iSetting 0 and DCF are on, with ceiling 85, target 55 and a sharpen
		/// scale of 15, the highest among the eleven load-time presets.
		/// </summary>
		private void AddNoiseRemoval31()
		{
			TemplateData data;
			data.Name = "Noise Removal";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 85;
			data.iTarget = 55;

			data.bContrast = true;
			data.iContrast = 85;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = true;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 15;

			data.bNoiseRemoval = true;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Raises the ceiling to 125 and the target to 65 and turns contrast off, though iContrast
		/// 25 is still stored.
		/// </summary>
		private void AddFixDark31()
		{
			TemplateData data;
			data.Name = "Fix Dark";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 125;
			data.iTarget = 65;

			data.bContrast = false;
			data.iContrast = 25;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 8;

			data.bNoiseRemoval = true;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// The only one of the eleven load-time presets with bTint set. It uses method 3 and a tint
		/// scale of 0.9, which is saved as 9.
		/// </summary>
		private void AddTintRemoval31()
		{
			TemplateData data;
			data.Name = "Tint Removal";

			data.bTint = true;
			data.iTintMethod = 3;
			data.fTintScale = .9f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 85;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = true;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 9;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Identical to "Brighten Complexion" except for the name and the bias, which here is 0
		/// with a scale of 0.
		/// </summary>
		private void AddShadowHighlight31()
		{
			TemplateData data;
			data.Name = "Shadow and Highlight Details";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 90;
			data.iCurve = 1;

			data.iBias = 0;
			data.fBiasScale = 0.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 9;

			data.bNoiseRemoval = true;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Sets iBias 1 with a bias scale of 1.0, which is saved as 100.
		/// </summary>
		private void AddBrightenComplexion31()
		{
			TemplateData data;
			data.Name = "Brighten Complexion";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 90;
			data.iCurve = 1;

			data.iBias = 1;
			data.fBiasScale = 1.0f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 9;

			data.bNoiseRemoval = true;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Raises the ceiling to 105 and sets bias 2 with a scale of 0.4; 0.4f times 100 plus 0.001
		/// truncates to a stored biasscale of 40.
		/// </summary>
		private void AddVividDetails31()
		{
			TemplateData data;
			data.Name = "Vivid Details";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 105;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 90;
			data.iCurve = 1;

			data.iBias = 2;
			data.fBiasScale = 0.4f;

			data.bTCC = true;
			data.iTCC = 5;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 10;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 9;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Sets bias 3 with a scale of 0.5, iTCC 3, and skin tone on at scale 3.
		/// </summary>
		private void AddIndigo()
		{
			TemplateData data;
			data.Name = "Indigo Printing";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 100;
			data.iTarget = 60;

			data.bContrast = true;
			data.iContrast = 95;
			data.iCurve = 1;

			data.iBias = 3;
			data.fBiasScale = 0.5f;

			data.bTCC = true;
			data.iTCC = 3;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 8;

			data.bNoiseRemoval = false;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = true;
			data.iSkinToneScale = 3;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = true;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 12;

			m_Templates.Add(data);
		}

		/// <summary>
		/// Uses the lowest sharpen scale (3), iTCC 0, a black-enhance value of 25 where the other
		/// presets use 12, and a bias scale of 0.5 with iBias 0.
		/// </summary>
		private void AddNexpressPrinting()
		{
			TemplateData data;
			data.Name = "Nexpress Printing";

			data.bTint = false;
			data.iTintMethod = 1;
			data.fTintScale = .5f;

			data.bVF = true;
			data.bASS = true;
			data.iStrength = 80;
			data.iCeiling = 85;
			data.iTarget = 55;

			data.bContrast = true;
			data.iContrast = 85;
			data.iCurve = 0;

			data.iBias = 0;
			data.fBiasScale = 0.5f;

			data.bTCC = true;
			data.iTCC = 0;

			data.bDCF = false;
			data.iDCFMode = 0;
			
			data.bSharpen = true;
			data.iSharpenScale = 3;

			data.bNoiseRemoval = true;
			data.iSetting = 0;
			data.iNRStrengthOffset = 0;
			data.iNRDetailOffset = 0;

			data.bSkinTone = false;
			data.iSkinToneScale = 6;

			data.bLightDiffusion = false;

			data.bRedEyeCorrection = false;

			data.iDeltaRed = 0;
			data.iDeltaGreen = 0;
			data.iDeltaBlue = 0;
			data.iBlackEnhance = 25;

			m_Templates.Add(data);
		}

		/// <summary>
		/// One template's settings, stored by value. Serialize maps each field to a registry name,
		/// and some names differ from the field names: iBlackEnhance is iBH, iCurve is Curve and
		/// iSetting is nwsetting. fTintScale is saved in tenths and fBiasScale in hundredths, so
		/// finer steps are lost: a tint scale of 0.95 is saved as 9 and reads back as 0.9.
		/// </summary>
		public struct TemplateData
		{
			/// <summary>
			/// Read on load for the name filter in the path for versions other than 5.
			/// </summary>
			public string Name;
			public bool   bTint;
			public int    iTintMethod;
			public float  fTintScale;
			public bool   bTCC;
			public int	  iBlackEnhance;
			public bool   bVF;
			public bool   bASS;
			public bool   bSharpen;
			public int    iSharpenScale;
			public bool   bContrast;
			public int    iTCC;
			public int    iStrength;
			public int    iCeiling;
			public int    iTarget;
			public int    iContrast;
			public int    iCurve;
			public int    iBias;
			public float  fBiasScale;
			public bool	  bDCF;
			public int	  iDCFMode;
			public bool   bLightDiffusion;
			public bool   bSkinTone;
			public int	  iSkinToneScale;
			public bool   bNoiseRemoval;
			public int	  iSetting;
			public int	  iNRStrengthOffset;
			public int	  iNRDetailOffset;
			public bool   bRedEyeCorrection;
			public int	  iDeltaRed;
			public int	  iDeltaGreen;
			public int	  iDeltaBlue;
		};
	}
}
