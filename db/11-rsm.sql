-- rsm: the dispatch groups (queues) that the call list's group filters read.
CREATE DATABASE IF NOT EXISTS rsm;
USE rsm;

-- The agents of each group; RTVisible = 1 shows the agent's calls to the group in RemoteTech.
CREATE TABLE GroupMembers (
    GroupID INT NOT NULL,
    AgentID INT NOT NULL,
    RTVisible TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (GroupID, AgentID)
);

-- Groups related to a group, and whether calls may be pulled from or pushed to them.
CREATE TABLE GroupRelations (
    GroupID INT NOT NULL,
    RelatedGroupID INT NOT NULL,
    CanPull TINYINT(1) NOT NULL DEFAULT 0,
    CanPush TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (GroupID, RelatedGroupID)
);
