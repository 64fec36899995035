namespace Dratalin.Trend
{
	using System;
	using System.Drawing;
	using System.ComponentModel;

	/// <summary>
	///		Summary description for Legend.
	/// </summary>
	[TypeConverter(typeof(LegendTypeConverter))]
	public class Legend : ViComponent
	{
		// Private Declarations
		protected LegendPlacement m_Location;
		protected System.Drawing.Font m_Font = new Font("Arial",8, FontStyle.Regular);
		protected System.Drawing.Color m_ForeColor = Color.Black;
		protected System.Drawing.Color m_BackColor = Color.Empty;
		protected System.Drawing.Color m_BackgroundGradientColor = Color.White;
		/// <summary>
		/// Draw reads Labels, LabelsVisible and SeriesColors by the same index, so the last two
		/// need at least as many entries as Labels.
		/// </summary>
		protected string[] m_Labels;
		protected Color[] m_SeriesColors;
		protected bool m_Visible;
		protected Gradient m_BackgroundGradient = Gradient.None;
		protected bool[] m_LabelsVisible;
		protected Size m_Size = Size.Empty;
		protected Rectangle m_legendRectangle = Rectangle.Empty;
		protected LegendSymbol m_LegendSymbol = LegendSymbol.Square;

		/// <summary>
		///Creates an instance of Legend which uses all the default properties.
		/// </summary>
		public Legend()
		{
		}


		/// <summary>
		///Creates an instance of Legend with the designated Visible, Font, ForeColor,
		///BackColor and Location.
		/// </summary>
		public Legend(bool visible, System.Drawing.Font font, System.Drawing.Color foreColor, 
			System.Drawing.Color backColor, LegendPlacement location)
		{
			// Labels, visibility flags and series colors are not set here, so Draw paints nothing
			// until they are assigned.
			m_Visible = visible;
			m_Font = font;
			m_ForeColor = foreColor;
			m_BackColor = backColor;
			m_Location = location;
		}


		/// <summary>
		//Creates an instance of Legend with the designated Visible, Font, ForeColor, 
		//BackColor, Location and LegendSymbol.
		/// </summary>
		public Legend(bool visible, System.Drawing.Font font, System.Drawing.Color foreColor, 
			System.Drawing.Color backColor, LegendPlacement location, LegendSymbol symbol)
		{
			m_Visible = visible;
			m_Font = font;
			m_ForeColor = foreColor;
			m_BackColor = backColor;
			m_Location = location;
			m_LegendSymbol = symbol;
		}


		/// <summary>
		///Creates an instance of Legend with the designated Visible, Font, ForeColor, 
		///BackColor, Location, LegendSymbol, BackgroundGradientColor and
		///BackgroundGradient.
		/// </summary>
		public Legend(bool visible, System.Drawing.Font font, System.Drawing.Color foreColor, 
			System.Drawing.Color backColor, LegendPlacement location, LegendSymbol symbol, System.Drawing.Color backgroundGradientColor,
			Gradient backgroundGradient)
		{
			m_Visible = visible;
			m_Font = font;
			m_ForeColor = foreColor;
			m_BackColor = backColor;
			m_Location = location;
			m_LegendSymbol = symbol;
			m_BackgroundGradientColor = backgroundGradientColor;
			m_BackgroundGradient = backgroundGradient;
		}


		/// <summary>
		/// Determines whether the legend is visible or hidden.
		/// </summary>
		[Description("Determines whether the legend is visible or hidden")]
		public bool Visible
		{
			get
			{
				return m_Visible;
			}
			set
			{
				m_Visible = value;
				// Every public setter stores the value before calling NotifyControl, so the new
				// value is in place when the control is notified.
				NotifyControl();
			}
		}


		/// <summary>
		/// The placement of the graph legend. The choices are Left, Right and Bottom.
		/// </summary>
		[Description("The placement of the graph legend. The choices are Left, Right and Bottom")]
		public LegendPlacement Location
		{
			get { return m_Location; }

			set
			{
				m_Location = value;
				NotifyControl();
			}
		}

		internal string[] Labels
		{
			get { return m_Labels; }
			set { m_Labels = value; }
		}

		internal bool[] LabelsVisible
		{
			get { return m_LabelsVisible; }
			set { m_LabelsVisible = value; }
		}

		internal Color[] SeriesColors
		{
			get { return m_SeriesColors; }
			set { m_SeriesColors = value; }
		}

		/// <summary>
		///The legend’s font. Must be set to an instance of Font class.
		/// </summary>
		[Description("The legend’s font."), ]
		public System.Drawing.Font Font
		{
			get
			{
				return m_Font;
			}

			set
			{
				m_Font = value;
				NotifyControl();
			}
		}


		/// <summary>
		/// The legend text color.
		/// </summary>
		[Description("The legend text color")]
		public System.Drawing.Color ForeColor
		{
			get
			{
				return m_ForeColor;
			}

			set
			{
				m_ForeColor = value;
				NotifyControl();
			}
		}


		/// <summary>
		/// The legend background color.
		/// </summary>
		[Description("The legend background color.")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return m_BackColor;
			}

			set
			{
				m_BackColor = value;
				NotifyControl();
			}
		}


		/// <summary>
		/// The gradient background color of the legend.
		/// </summary>
		[Category("Appearance"), Description("The gradient background color of the legend")]
		public System.Drawing.Color BackgroundGradientColor
		{
			get
			{
				return m_BackgroundGradientColor;
			}

			set
			{
				m_BackgroundGradientColor = value;
				NotifyControl();
			}
		}


		/// <summary>
		/// Determines the type, if any, of gradient to be used in painting the background.
		/// </summary>
		[Category("Appearance"), Description("Determines the type, if any, of gradient to be used in painting the background")]
		public Gradient BackgroundGradient
		{
			get
			{
				return m_BackgroundGradient;
			}

			set
			{
				m_BackgroundGradient = value;
				NotifyControl();
			}
		}


		/// <summary>
		/// The symbol that will be drawn for each data series.
		/// </summary>
		[Description("he symbol that will be drawn for each data series.")]
		public LegendSymbol LegendSymbol
		{
			get { return m_LegendSymbol; }

			set
			{
				m_LegendSymbol = value;
				NotifyControl();
			}
		}

		internal Rectangle LegendRectangle
		{
			get { return m_legendRectangle; }
		}

		/// <summary>
		/// Reserves room for the legend by shrinking rc, which is passed by ref, then paints the
		/// legend. If the legend is hidden, or no label is both non-empty and visible, it returns
		/// before changing rc or LegendRectangle, so LegendRectangle keeps its previous value.
		/// </summary>
		internal void Draw(Graphics g, ref Rectangle rc)
		{
			if (!m_Visible)
 				return;

			int nLabelCount = 0;

			// This null check also protects the later loops. They only run when at least one label
			// was counted, and counting needs both arrays.
			if (m_Labels != null && m_LabelsVisible != null)
			{
				for (int i = 0; i < m_Labels.Length; i ++)
				{
					if (m_Labels[i] != "" && m_LabelsVisible[i])
						nLabelCount ++;
				}
			}

			if (nLabelCount == 0)
				return;

			int nMaxLabelWidth = 0;

			for (int i = 0; i < m_Labels.Length; i ++)
			{
				if (m_Labels[i] != "" && m_LabelsVisible[i])
					nMaxLabelWidth = Math.Max(nMaxLabelWidth, (int)g.MeasureString(m_Labels[i], m_Font).Width);
			}

			// Each column is the widest label plus 20 px, because the text starts 12 px right of
			// the 8 px symbol's left edge.
			nMaxLabelWidth += 20;
			int numColumnsInLegend = 1;
			int totalActiveLabelsInLegend = 0;
			
			if (m_Location == LegendPlacement.Bottom)
			{
				// Bottom placement wraps labels into as many columns as fit, at least one.
				// Example: a width of 400 and a column width of 90 give 4 columns, and 10 labels
				// then need ceil(10/4) = 3 rows.
				numColumnsInLegend = Math.Max(1, rc.Width/nMaxLabelWidth);
				totalActiveLabelsInLegend = (int)Math.Ceiling((double)nLabelCount/(double)numColumnsInLegend);
			}
			else
			{
				// Left and Right placements use a single column with one row per label.
				totalActiveLabelsInLegend = nLabelCount;
			}

			
			int nLabelHeight = (int)g.MeasureString("0", m_Font).Height;
			// Each row is at least 12 px: the 8 px symbol plus 4 px of spacing.
			int nLineHeight = 4 + Math.Max(8, nLabelHeight);

			//compute the space to reserve
			switch (m_Location)
			{
				case LegendPlacement.Bottom:
					// rc loses the rows plus a 4 px gap, and the legend sits below the shrunk
					// area. Example: 3 rows of 16 px take 52 px from rc.Height.
					rc.Height -= totalActiveLabelsInLegend * nLineHeight + 4;
					m_legendRectangle = new Rectangle(rc.X, rc.Y + rc.Height + 4, rc.Width, totalActiveLabelsInLegend * nLineHeight + 2);
					break;

				case LegendPlacement.Left:
					m_legendRectangle = new Rectangle(rc.X, rc.Y, nMaxLabelWidth, rc.Height);
					rc.Width -= nMaxLabelWidth;
					rc.X += nMaxLabelWidth;
					break;

				case LegendPlacement.Right:
					// The strip starts 4 px inside rc's right edge, and the plot loses the strip
					// width plus 8 px.
					m_legendRectangle = new Rectangle(rc.X + rc.Width - nMaxLabelWidth + 4, rc.Y, nMaxLabelWidth, rc.Height);
					rc.Width -= nMaxLabelWidth + 8;
					break;
			}


			// Color equality also compares the known-color name, so only Color.Empty itself counts
			// as unset. With neither a back color nor a gradient, nothing is painted behind the
			// labels.
			if (m_BackColor != Color.Empty || m_BackgroundGradient != Gradient.None)
			{
				if (m_BackgroundGradient == Gradient.None)
				{
					using (SolidBrush backBrush = new SolidBrush(m_BackColor)) g.FillRectangle(backBrush, m_legendRectangle);
				}
				else
				{
					// fall back to the control's back color when no legend back color is set
					Color resolvedBackColor = (m_BackColor != Color.Empty) ? m_BackColor : ControlRef.BackColor;
					// In the designer the 32 variant of the gradient helper is used. Both paths
					// fall back to a solid fill when the helper returns false.
					if (	ControlRef.Site != null &&
							ControlRef.Site.DesignMode
					)
					{
						if (!GraphicsHelper.GradientFillRect32(g, m_legendRectangle, resolvedBackColor, m_BackgroundGradientColor, 
																	(m_BackgroundGradient == Gradient.Vertical)))
							using (SolidBrush backBrush = new SolidBrush(resolvedBackColor)) g.FillRectangle(backBrush, m_legendRectangle);
					}
					else
					{
						if (!GraphicsHelper.GradientFillRect(g, m_legendRectangle, resolvedBackColor, m_BackgroundGradientColor, 
																(m_BackgroundGradient == Gradient.Vertical)))
							using (SolidBrush backBrush = new SolidBrush(resolvedBackColor)) g.FillRectangle(backBrush, m_legendRectangle);
					}
				}
			}

			int x = m_legendRectangle.X + 4;
			// Entries are bottom-aligned in the legend rectangle. For Left and Right the strip
			// spans rc's full height, so the entries sit at its bottom.
			int y = m_legendRectangle.Bottom - nLineHeight * totalActiveLabelsInLegend + 4;
			// This centers the text on the 8 px symbol. Taller text gives a negative offset, e.g.
			// 14 px text gives -3.
			int labelYOffset = (8 - nLabelHeight)/2;
			SolidBrush labelBrush = new SolidBrush(m_ForeColor);     
			Pen linePen = new Pen(Color.Black);
			int currentLabelInLegend = 0;

			for (int i = 0; i < m_Labels.Length; i ++)
			{
				if (m_LabelsVisible[i] && m_Labels[i] != "")
				{
					if (m_LegendSymbol == LegendSymbol.Square)
					{
						using (SolidBrush seriesBrush = new SolidBrush(m_SeriesColors[i])) g.FillRectangle(seriesBrush, x, y, 8, 8);
						g.DrawRectangle(linePen, x, y, 8, 8);
					}
					else
					{
						using (SolidBrush seriesBrush = new SolidBrush(m_SeriesColors[i])) g.FillEllipse(seriesBrush, x, y, 8, 8);
						g.DrawEllipse(linePen, x, y, 8, 8);
					}
					g.DrawString(m_Labels[i], m_Font, labelBrush,x + 12, y + labelYOffset);
					y += nLineHeight;
					currentLabelInLegend ++;
					// After each full column, move one column width right and restart at the top
					// row.
					if (currentLabelInLegend >= totalActiveLabelsInLegend)
					{
						currentLabelInLegend = 0;
						x += nMaxLabelWidth;
						y = m_legendRectangle.Bottom - nLineHeight * totalActiveLabelsInLegend + 4;
					}
				}
			}

			labelBrush.Dispose();
			linePen.Dispose();
		}


		/// <summary>
		/// Sets which properties the property grid shows for a legend, and in what order.
		/// LegendTypeConverter.GetProperties leaves out any property not named here.
		/// </summary>
		internal virtual string[] GetNames()
		{
			string[] names = 
				{
					"BackColor",
					"BackgroundGradient",
					"BackgroundGradientColor",
					"Font",
					"ForeColor",
					"LegendSymbol",
					"Location",
					"Visible"
				};
			return names;
		}
	}

	/// <summary>
	///Defines the type converter for the Legend class. The type converter instantiates a new Legend
	///object equal using the current values when a Graph is reset. Otherwise when a Graph is reset
	///the legend returns to its default state.
	/// </summary>
	public class LegendTypeConverter : TypeConverter
	{
		private bool m_isCustom;

		/// <summary>
		/// Creates a new legend type converter.
		/// </summary>
		public LegendTypeConverter() : base()
		{
			m_isCustom = false;
		}


		/// <summary>
		///Whether the Legend object uses the custom editor. Must be false for the converter to
		///recreate legend objects as expected.
		/// </summary>
		public bool IsCustomPropertyPage { get { return m_isCustom; }set { m_isCustom = value; } }

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}


		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, 
			Attribute[] attributes)
		{
			// Keeps only the properties named by GetNames, in that order.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			int size = pdc.Count;
			PropertyDescriptor[] newProps = new PropertyDescriptor[size];
			string[] names = ((Legend)value).GetNames();
			int j = 0;

			foreach (string s in names)
			{
				for (int i = 0; i < size; i++)
				{
					PropertyDescriptor pd = pdc[i];

					if (pd.Name == s)
					{
						newProps[j++] = pd;
						break;
					}
				}
			}

			PropertyDescriptorCollection orderedPDC = new PropertyDescriptorCollection(newProps);
			return orderedPDC;
		}


		/// <summary>
		/// Specifies whether this converter can instantiate a Legend object for the designer. Must
		///return true for the converter to recreate legend objects as expected.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Returns true only while IsCustomPropertyPage is false.
			if (!m_isCustom)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Defines a method to create a Legend object from a collection of Legend properties.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// Every key must be present with the matching type, or its cast throws. Labels,
			// visibility flags and series colors are not carried over.
			object legend = new Legend((bool)propertyValues["Visible"], (System.Drawing.Font)propertyValues["Font"],
				(System.Drawing.Color)propertyValues["ForeColor"], (System.Drawing.Color)propertyValues["BackColor"],
				(LegendPlacement)propertyValues["Location"], (LegendSymbol)propertyValues["LegendSymbol"],
				(System.Drawing.Color)propertyValues["BackgroundGradientColor"], (Gradient)propertyValues["BackgroundGradient"]);

			return legend;
		}


		/// <summary>
		/// Specifies whether the converter can instantiate a Legend object.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}


		/// <summary>
		/// Performs the conversion to a Legend object for the designer.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo cInfo, 
					Object value, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// These types must match the eight-argument Legend constructor exactly, or
				// GetConstructor finds no constructor.
				System.Type[] defConstructor = new Type[]
					{
						typeof(bool), typeof(System.Drawing.Font), typeof(System.Drawing.Color), typeof(System.Drawing.Color),
						typeof(LegendPlacement), typeof(LegendSymbol), typeof(System.Drawing.Color), typeof(Gradient)
					};

				System.Reflection.ConstructorInfo cInfo2 = 
					typeof(Legend).GetConstructor(defConstructor);
				Legend legend = value as Legend;
				// The argument order must follow that constructor's parameter order. Labels,
				// LabelsVisible and SeriesColors are not part of the generated code.
				object[] arguments = new object[] {legend.Visible, legend.Font, legend.ForeColor, legend.BackColor,
												  legend.Location, legend.LegendSymbol, legend.BackgroundGradientColor,
												  legend.BackgroundGradient};
				System.ComponentModel.Design.Serialization.InstanceDescriptor id =
					new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo2 ,arguments);
				return id;
			}

			return base.ConvertTo(context, cInfo, value, destinationType);
		}
	}
}
