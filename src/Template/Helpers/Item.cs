/*
 * Quiz item record with question, answer and distractor fields. TrimFields strips leading and
 * trailing whitespace in place from each non-null string among the tag, the types and the media
 * file names. It also trims every element of the question, correct item, distractor and distractor
 * image lists. Null fields are skipped, and correctAnswer and the inherited fields are left
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace Template.Helpers
{
	public class Item : DbItem
	{
		public int itemId;
		public string itemTag;
		public int itemPriority;
		public List<string> question;
		public string questionType;
		public string questionImageFile;
		public string questionAudioFile;
		public string correctAnswer;
		public List<string> correctItems;
		public string answerType;
		public string answerImageFile;
		public string answerAudioFile;
		public List<string> distractors;
		public List<string> distractorImageFiles;

		public void TrimFields()
		{
			if (itemTag != null)
			{
				itemTag = itemTag.Trim();
			}
			
			if (questionType != null)
			{
				questionType = questionType.Trim();
			}
			
			if (answerType != null)
			{
				answerType = answerType.Trim();
			}
			
			if (questionImageFile != null)
			{
				questionImageFile = questionImageFile.Trim();
			}
			
			if (questionAudioFile != null)
			{
				questionAudioFile = questionAudioFile.Trim();
			}
			
			if (answerImageFile != null)
			{
				answerImageFile = answerImageFile.Trim();
			}
			
			if (answerAudioFile != null)
			{
				answerAudioFile = answerAudioFile.Trim();
			}
			
			if (question != null)
			{
				// Lists are rewritten element by element, so any other holder of the same list
				// sees the trimmed values. A null element throws NullReferenceException.
				for (int index = 0; index < question.Count; index++)
				{
					question[index] = question[index].Trim();
				}
			}
			
			if (correctItems != null)
			{
				for (int index = 0; index < correctItems.Count; index++)
				{
					correctItems[index] = correctItems[index].Trim();
				}
			}
			
			if (distractors != null)
			{
				for (int index = 0; index < distractors.Count; index++)
				{
					distractors[index] = distractors[index].Trim();
				}
			}
			
			if (distractorImageFiles != null)
			{
				for (int index = 0; index < distractorImageFiles.Count; index++)
				{
					distractorImageFiles[index] = distractorImageFiles[index].Trim();
				}
			}
		}
	}
}
