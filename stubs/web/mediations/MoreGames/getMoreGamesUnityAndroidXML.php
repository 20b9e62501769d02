<?xml version="1.0" encoding="utf-8"?>
<AdMediation>
  <Games>
    <app>
      <packetID>com.example.puzzle</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/puzzle.png</iconLink>
      <titleText>Puzzle Farm</titleText>
      <descriptionText>Match the crops.</descriptionText>
    </app>
    <app>
      <packetID>com.example.racer</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/racer.png</iconLink>
      <titleText>Tiny Racer</titleText>
      <descriptionText>Race around the kitchen.</descriptionText>
    </app>
    <app>
      <packetID>com.example.golf</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/golf.png</iconLink>
      <titleText>Mini Golf</titleText>
      <descriptionText>Eighteen holes in the garden.</descriptionText>
    </app>
    <app>
      <packetID>com.example.game4</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/game4.png</iconLink>
      <titleText>Game 4</titleText>
      <descriptionText>Another game.</descriptionText>
    </app>
    <app>
      <packetID>com.example.game5</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/game5.png</iconLink>
      <titleText>Game 5</titleText>
      <descriptionText>Another game.</descriptionText>
    </app>
    <app>
      <packetID>com.example.game6</packetID>
      <appleID>0</appleID>
      <iconLink>http://dralavo.com/icons/game6.png</iconLink>
      <titleText>Game 6</titleText>
      <descriptionText>Another game.</descriptionText>
    </app>
  </Games>
</AdMediation>
