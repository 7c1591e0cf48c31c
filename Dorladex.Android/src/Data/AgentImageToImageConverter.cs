/*
 * Turns an agent picture into a display image at a settable size, 36 by 36 by default. The
 * instance Convert passes that size to the static overload, which uses the bundled default agent
 * image when the agent is null or its data gives no image.
 */
using Dorladex.Controls;
using Dorladex.Models;
using System;
using System.Globalization;

namespace Dorladex.Data
{
	internal class AgentImageToImageConverter : IValueConverter
	{
		public AgentImageToImageConverter()
		{
			Size = new MBSizeF(36f, 36f);
		}

		/// <summary>
		/// The Size of the converted agent image.
		/// </summary>
		public MBSizeF Size { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert((AgentImage)value, Size);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public static MBImage Convert(AgentImage agentImage, MBSizeF size)
		{
			if (agentImage != null)
			{
				var image = MBImage.FromData(agentImage.Data, size);
				if (image != null)
				{
					return image;
				}
			}
			
			return MBImage.FromPath("Images/agents_default", size);
		}
	}
}
